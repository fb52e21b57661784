/*
 * Picks a built-in drop-target handler by the element's runtime type, ContentControl or TextBlock;
 * any other type, including null, is logged as an error and yields null.
 */
using System.Windows.Controls;

using GarraTix.Windows.DragDrop.Debugging;

namespace GarraTix.Windows.DragDrop.DefaultHandlers.DropTarget;

internal static class DefaultDropTargetHandlerFactory {
    public static IDropTargetHandler Create(object element) {
        if (element is ContentControl) {
            return new ContentControlDropTargetHandler();
        }
        else if (element is TextBlock) {
            return new TextBlockDropTargetHandler();
        }

        Diagnostics.LogError("Default drop handler is not implemented for this type (" + element + ")");
        return null;
    }
}
