using System;
using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    /// <summary>
    /// Describes the "query continue drag" event arguments. 
    /// </summary>
    public class QueryContinueDragInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryContinueDragInfo"/> class.
        /// </summary>
        /// <param name="eventArgs">The event arguments of type <see cref="QueryContinueDragEventArgs"/>.</param>
        public QueryContinueDragInfo(QueryContinueDragEventArgs eventArgs)
        {
            this.EventArgs = eventArgs;
        }            
        /// <summary>
        /// The arguments sent with the "query continue drag" notification.
        /// </summary>
        public QueryContinueDragEventArgs EventArgs { get; private set; }

        /// <summary>
        /// Default is false. When true, the default handling of query continue drag events as described below is NOT performed.
        /// Default handling:
        /// 
        /// When the current drag action is canceled (QueryContinueDragEventArgs:Action == DragAction.Cancel), the drag-and-drop 
        /// operation is canceled as well.
        /// When the current drag action is to drop the dragged data (QueryContinueDragEventArgs:Action == DragAction.Drop), the drag-and-drop 
        /// operation terminates the next time the mouse button is used to perform a drop 
        /// (rather than terminating the operation as soon as the drop action is requested by moving the mouse over a drop target).
        /// In either case (view QueryContinueDragEventArgs.Action section above for details), the Escape key is checked. If it is pressed, 
        /// the drag-and-drop operation is canceled.
        /// </summary>
        public bool UseCustomHandling { get; set; }

        /// <summary>
        /// Valid only if <see cref="UseCustomHandling"/> is true.
        /// Set to true to drop data onto a drop target.
        /// Set to false to continue the drag-and-drop operation.
        /// </summary>
        public bool DropNow { get; set; }

        /// <summary>
        /// Valid only if <see cref="UseCustomHandling"/> is true.
        /// Set to true to cancel the drag-and-drop operation.
        /// Set to false to continue the drag-and-drop operation.
        /// </summary>
        public bool CancelDragOperation { get; set; }

        /// <summary>
        /// Valid only if <see cref="UseCustomHandling"/> is false.
        /// 
        /// Default is false. When the current drag action is to cancel the drag-and-drop operation, the 
        /// drag-and-drop operation is canceled when the ESC key is pressed during the operation.
        /// 
        /// If you need the operation to be canceled when the user presses ESC, leave 
        /// the default value for this property.
        /// 
        /// Set SuppressEscKey to true when you need to ignore it.
        /// 
        /// With show cursor functionality enabled, set SuppressEscKey to false and always 
        /// cancel the operation when the ESC key is pressed. This may prove to be inconvenient 
        /// for the user since the cancel action occurs no matter over what drop target the 
        /// mouse cursor is. Therefore it's highly recommended to set the SuppressEscKey property 
        /// value to 'true' if the ShowCursor attached property is set to 'true'.
        /// </summary>
        public bool SuppressEscKey { get; set; }
    }
}
