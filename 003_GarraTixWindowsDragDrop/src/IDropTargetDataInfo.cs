/*
 * State a drop target handler sees during a drag. It reads the source data, event args and
 * elements, and it can set effects, ignore the drag, set a tag or request custom handling.
 */
using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    public interface IDropTargetDataInfo
    {
        IDragSourceDataInfo SourceData { get; }
        DragDropEffects Effects { get; set; }
        bool Ignore { get; set; }
        IDropTargetInsertionInfo InsertionInfo { get; }
        object DropTargetTag { get; set; }
        bool CustomHandling { get; set; }
        DragEventArgs EventArgs { get; }
        UIElement DropTargetElement { get; }
        UIElement DragTargetElement { get; }
    }
}
