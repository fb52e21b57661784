/*
 * Holds the dragged item's index, the drop index, and whether insertion feedback is shown.
 */
namespace GarraTix.Windows.DragDrop
{
    public interface IDropTargetInsertionInfo
    {
        int DragItemIndex { get; set; }
        int DropItemIndex { get; set; }
        bool ShowFeedback { get; set; }
    }
}
