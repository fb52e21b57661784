/*
 * Selects a TabItem when the base class reports that a drag's hover delay has elapsed. OnDragOver
 * is overridden to do nothing.
 */
using System.Windows.Controls;
using GarraTix.Windows.DragDrop.Implementation.DragOver;

namespace GarraTix.Windows.DragDrop.DefaultHandlers.DragOver
{
    class TabItemDragOverHandler : DragOverHandlerBase
    {
        protected override void OnDelayElapsed(IDragOverInfo dragOverInfo)
        {
            var item = dragOverInfo.Sender as TabItem;

            // A sender that is not a TabItem casts to null and is ignored, and a tab that is
            // already selected is not set again.
            if (item != null && !item.IsSelected)
            {
                item.IsSelected = true;
            }
        }

        protected override void OnDragOver(IDragOverInfo dragOverInfo)
        {
        }
    }
}
