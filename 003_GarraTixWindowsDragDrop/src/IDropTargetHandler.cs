/*
 * Callbacks a drop target receives as a drag enters it, moves over it, leaves it, and drops on it.
 */
using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    public interface IDropTargetHandler
    {
        void OnDragEnter(IDropTargetDataInfo info);
        void OnDragLeave(IDropTargetDataInfo info);
        void OnDragOver(IDropTargetDataInfo info);
        void OnDrop(IOnDropInfo info);
    }
}
