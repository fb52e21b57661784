/*
 * Default drop target for content controls: any data is offered as Copy while dragging, and on
 * drop the control's content is replaced by the data, or by its text form when it is a
 * DependencyObject.
 */
using GarraTix.Windows.DragDrop.Debugging;
using System.Windows;
using System.Windows.Controls;

namespace GarraTix.Windows.DragDrop.DefaultHandlers.DropTarget;

internal class ContentControlDropTargetHandler : IDropTargetHandler {
    /// <summary>
    /// Enter and leave reuse OnDragOver, so all three report Copy whatever the data type.
    /// </summary>
    void IDropTargetHandler.OnDragEnter(IDropTargetDataInfo info) {
        (this as IDropTargetHandler).OnDragOver(info);
    }

    void IDropTargetHandler.OnDragLeave(IDropTargetDataInfo info) {
        (this as IDropTargetHandler).OnDragOver(info);
    }

    void IDropTargetHandler.OnDragOver(IDropTargetDataInfo info) {
        info.Effects = DragDropEffects.Copy;
    }

    void IDropTargetHandler.OnDrop(IOnDropInfo info) {
        ContentControl destination = info.DropTargetElement as ContentControl;
        if (destination != null) {
            // check if content is DependencyObject (to avoid collection exceptions)
            if (info.SourceData.Data is DependencyObject) {
                destination.Content = info.SourceData.Data.ToString(); // take it as string
            }
            else {
                destination.Content = info.SourceData.Data; // take it as is
            }

            // When the target is not a ContentControl, Effects is left unchanged.
            info.Effects = DragDropEffects.Copy;
        }
    }
}
