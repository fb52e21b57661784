/*
 * Settable description of the drag visual: opacity, content and template, cursor and cursor
 * position, plus a Handled flag that callbacks can set.
 */
using System.Windows;
using System.Windows.Input;

namespace GarraTix.Windows.DragDrop
{
    public interface IDragVisualFeedbackInfo
    {
        double Opacity { get; set; }
        object Content { get; set; }
        DataTemplate ContentTemplate { get; set; }
        bool Handled { get; set; }
        int CursorPositionX { get; set; }
        int CursorPositionY { get; set; }
        Cursor Cursor { get; set; }
    }
}
