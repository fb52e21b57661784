/*
 * Tests whether any bit of the given key-state mask is set.
 */
using System.Windows;

namespace GarraTix.Windows.DragDrop.Helpers;

internal static class DragDropKeyStatesExtensions {
    public static bool IsSet(this DragDropKeyStates value, DragDropKeyStates state) {
        return (value & state) != 0;
    }
}
