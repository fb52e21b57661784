/*
 * Picks a built-in drag-source handler by the element's runtime type, ContentControl or TextBlock;
 * any other type, including null, is logged as an error and yields null.
 */
using System.Windows.Controls;
using GarraTix.Windows.DragDrop.Debugging;

namespace GarraTix.Windows.DragDrop.DefaultHandlers.DragSource;

internal static class DefaultDragSourceHandlerFactory {
    public static IDragSourceHandler Create(object element) {
        if (element is ContentControl) {
            return new ContentControlDragSourceHandler();
        }
        else if (element is TextBlock) {
            return new TextBlockDragSourceHandler();
        }

        Diagnostics.LogError("Default drag handler is not implemented for this type (" + element + ")");
        return null;
    }
}
