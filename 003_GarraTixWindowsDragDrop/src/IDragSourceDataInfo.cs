/*
 * Read-only view of a drag's effects, its payload object and its tag.
 */
using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    public interface IDragSourceDataInfo
    {
        DragDropEffects Effects { get; }
        object Data { get; }
        object Tag { get; }
    }
}
