/*
 * Picks a drag-over handler by the element's runtime type. A tab item gets a handler that selects
 * it, and an expander gets one that expands it, when the delay callback fires.
 */
using GarraTix.Windows.DragDrop.Debugging;
using GarraTix.Windows.DragDrop;
using System.Windows.Controls;

namespace GarraTix.Windows.DragDrop.DefaultHandlers.DragOver
{
    class DefaultDragOverTargetHandlerFactory
    {
        public static IDragOverHandler Create(object element)
        {
            if (element is TabItem)
            {
                return new TabItemDragOverHandler();
            }
            if (element is Expander)
            {
                return new ExpanderDragOverHandler();
            }

            // Any other type logs an error, which is visible only when diagnostics are on, and
            // still gets a fallback handler, so Create never returns null.
            Diagnostics.LogError("Default drag over is not implemented for this type (" + element + ")");

            return new DefaultDragOverHandler();
        }
    }
}
