/*
 * Opens a collapsed Expander when the base class reports that a drag's hover delay has elapsed.
 * Drag enter and drag leave are overridden to do nothing.
 */
using System.Windows.Controls;
using GarraTix.Windows.DragDrop.Implementation.DragOver;

namespace GarraTix.Windows.DragDrop.DefaultHandlers.DragOver
{
    class ExpanderDragOverHandler : DragOverHandlerBase
    {
        protected override void OnDelayElapsed(IDragOverInfo dragOverInfo)
        {
            var expander = dragOverInfo.Sender as Expander;

            // The cast yields null when the sender is not an Expander, so such senders are
            // skipped. An expander that is already open is left as it is.
            if (expander != null && !expander.IsExpanded)
            {
                expander.IsExpanded = true;
            }
        }

        protected override void OnDragLeave(IDragOverInfo dragOverInfo)
        {
        }

        protected override void OnDragEnter(IDragOverInfo dragOverInfo)
        {
        }
    }   
}
