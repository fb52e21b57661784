/*
 * Default drag source for content controls: starting a drag offers the control's current content
 * as data with Copy or Move allowed, while the continue, feedback and drop callbacks do nothing.
 */
using GarraTix.Windows.DragDrop.Debugging;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GarraTix.Windows.DragDrop.DefaultHandlers.DragSource;

internal class ContentControlDragSourceHandler : IDragSourceHandler {
    void IDragSourceHandler.OnDragStart(DragSourceDataInfo info) {
        ContentControl source = info.SourceElement as ContentControl;

        if (source != null) {
            info.Effects = DragDropEffects.Copy | DragDropEffects.Move;
            info.Data = source.Content;
        }
        else {
            // A source of any other type aborts the drag start with an exception rather than a
            // silent no-op.
            throw new InvalidOperationException("Drag source is not ContentControl");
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
