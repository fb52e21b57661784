using System.Windows;
using System.Windows.Input;
using GarraTix.Windows.DragDrop.Implementation;

namespace GarraTix.Windows.DragDrop
{
    /// <summary>
    /// Describes the visual feedback that has to be shown during drag operation
    /// when a user drags a drag source over a drop target.
    /// </summary>
    public class DropTargetVisualFeedbackInfo : IDragVisualFeedbackInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DropTargetVisualFeedbackInfo"/> class.
        /// </summary>
        public DropTargetVisualFeedbackInfo()
        {
            ((IDragVisualFeedbackInfo)this).Opacity = DragDropConstants.VisualFeedbackOpacity;
        }

        #region IDragVisualFeedbackInfo Members

        double IDragVisualFeedbackInfo.Opacity { get; set; }

        object IDragVisualFeedbackInfo.Content { get; set; }

        DataTemplate IDragVisualFeedbackInfo.ContentTemplate { get; set; }

        bool IDragVisualFeedbackInfo.Handled { get; set; }

        int IDragVisualFeedbackInfo.CursorPositionX { get; set; }

        int IDragVisualFeedbackInfo.CursorPositionY { get; set; }

        Cursor IDragVisualFeedbackInfo.Cursor { get; set; }

        #endregion
    }
}
