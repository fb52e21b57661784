/*
 * Lets a handler adjust the drag visual based on the current drop target data.
 */
namespace GarraTix.Windows.DragDrop
{
    public interface IDropTargetVisualFeedbackHandler
    {
        void OnFeedbackRequest(IDropTargetDataInfo dragSourceInfo, IDragVisualFeedbackInfo feedbackInfo);
    }
}
