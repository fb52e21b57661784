/*
 * Base of the drag-over handlers: each interface call goes to a protected virtual method that a
 * subclass overrides. Enter, over and leave only log by default; the delay is left to the
 * subclass.
 */
using GarraTix.Windows.DragDrop.Debugging;

namespace GarraTix.Windows.DragDrop.Implementation.DragOver;

public abstract class DragOverHandlerBase : IDragOverHandler {
    void IDragOverHandler.OnDragEnter(IDragOverInfo dragOverInfo) {
        OnDragEnter(dragOverInfo);
    }

    void IDragOverHandler.OnDragOver(IDragOverInfo dragOverInfo) {
        OnDragOver(dragOverInfo);
    }

    void IDragOverHandler.OnDragLeave(IDragOverInfo dragOverInfo) {
        OnDragLeave(dragOverInfo);
    }

    void IDragOverHandler.OnDelayElapsed(IDragOverInfo dragOverInfo) {
        OnDelayElapsed(dragOverInfo);
    }

    protected virtual void OnDragEnter(IDragOverInfo dragOverInfo) {
        Diagnostics.LogInfo("Drag-over enter", dragOverInfo.Sender);
    }

    protected virtual void OnDragOver(IDragOverInfo dragOverInfo) {
        Diagnostics.LogInfo("Drag-over over", dragOverInfo.Sender);
    }

    protected virtual void OnDragLeave(IDragOverInfo dragOverInfo) {
        Diagnostics.LogInfo("Drag-over leave", dragOverInfo.Sender);
    }

    protected abstract void OnDelayElapsed(IDragOverInfo dragOverInfo);
}
