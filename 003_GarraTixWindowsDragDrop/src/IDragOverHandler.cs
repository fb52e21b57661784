/*
 * Callbacks a drag-over handler receives: enter, over, leave and a delay notification, each given
 * the dragged data and the hovered element.
 */
namespace GarraTix.Windows.DragDrop
{
    public interface IDragOverHandler
    {
        void OnDragEnter(IDragOverInfo dragOverInfo);
        void OnDragOver(IDragOverInfo dragOverInfo);
        void OnDragLeave(IDragOverInfo dragOverInfo);
        void OnDelayElapsed(IDragOverInfo dragOverInfo);
    }
}
