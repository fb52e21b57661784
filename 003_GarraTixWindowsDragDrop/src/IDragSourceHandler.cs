/*
 * Hooks a drag source implements: drag start, continue queries, completion with the resulting
 * effects, and feedback that also sees the drop target's tag and effects.
 */
using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    public interface IDragSourceHandler
    {
        void OnDragStart(DragSourceDataInfo info);
        void QueryContinueDrag(QueryContinueDragInfo queryContinueInfo);
        void OnDropped(DragSourceDataInfo info, DragDropEffects effects);
        void OnGiveFeedback(IDragSourceDataInfo dragSourceInfo, IDragVisualFeedbackInfo feedbackInfo, IDropTargetInfoForDragSource dropTargetInfo);
    }
}
