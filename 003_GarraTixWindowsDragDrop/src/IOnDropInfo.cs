/*
 * Extends the drop target data with a DragDropKeyStates value named PrevKeyStates.
 */
using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    public interface IOnDropInfo : IDropTargetDataInfo
    {
        DragDropKeyStates PrevKeyStates { get; }
    }
}
