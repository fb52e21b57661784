/*
 * Gives a drag-over handler the dragged source data and the element under the drag.
 */
using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    public interface IDragOverInfo
    {
        IDragSourceDataInfo Data { get; }
        UIElement Sender { get; }
    }
}
