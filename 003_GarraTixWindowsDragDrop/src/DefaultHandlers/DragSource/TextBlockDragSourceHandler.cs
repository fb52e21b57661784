/*
 * Default drag source for TextBlock: the drag carries the block's Text as a string and allows only
 * Copy, while the other callbacks do nothing.
 */
using GarraTix.Windows.DragDrop.Debugging;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GarraTix.Windows.DragDrop.DefaultHandlers.DragSource;

internal class TextBlockDragSourceHandler : IDragSourceHandler {
    void IDragSourceHandler.OnDragStart(DragSourceDataInfo info) {
        TextBlock source = info.SourceElement as TextBlock;

        if (source != null) {
            // allow only copy
            info.Effects = DragDropEffects.Copy;
            // A string payload is what TextBlockDropTargetHandler accepts, so
            // TextBlock-to-TextBlock drags work with the defaults.
            info.Data = source.Text;
        }
        else {
            throw new InvalidOperationException("Drag source is not TextBlock");
        }
    }

    void IDragSourceHandler.QueryContinueDrag(QueryContinueDragInfo queryContinueInfo) {

    }

    void IDragSourceHandler.OnGiveFeedback(IDragSourceDataInfo dragSourceInfo,
        IDragVisualFeedbackInfo feedbackInfo, IDropTargetInfoForDragSource dropTargetInfo) {

    }

    void IDragSourceHandler.OnDropped(DragSourceDataInfo info, DragDropEffects effects) {
    }
}
