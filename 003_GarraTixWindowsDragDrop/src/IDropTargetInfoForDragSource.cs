/*
 * Exposes the drop target's tag and effects, read-only, to the drag source side.
 */
using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    public interface IDropTargetInfoForDragSource
    {
        object Tag { get; }
        DragDropEffects Effects { get; }
    }
}
