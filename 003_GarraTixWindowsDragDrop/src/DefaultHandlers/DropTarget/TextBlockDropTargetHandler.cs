/*
 * Default drop target for TextBlock that accepts only string data, reporting Copy while dragging
 * and replacing Text on drop; enter and leave leave Effects untouched.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarraTix.Windows.DragDrop.DefaultHandlers.DropTarget;

class TextBlockDropTargetHandler : IDropTargetHandler
{
    void IDropTargetHandler.OnDragEnter(IDropTargetDataInfo info)
    {
    }

    void IDropTargetHandler.OnDragLeave(IDropTargetDataInfo info)
    {
    }

    /// <summary>
    /// For non-string data Effects is not changed, so whatever value it already holds stands.
    /// </summary>
    void IDropTargetHandler.OnDragOver(IDropTargetDataInfo info)
    {
        // allow only when Data is string:
        if (info.SourceData.Data is string)
            info.Effects = DragDropEffects.Copy;
    }

    void IDropTargetHandler.OnDrop(IOnDropInfo info)
    {
        // accept only when Data is string:
        if (info.SourceData.Data is string)
        {
            (info.DropTargetElement as TextBlock).Text = info.SourceData.Data as string;
            info.Effects = DragDropEffects.Copy;
        }
    }
}
