/*
 * Drag visual that, when positioned, turns the shared drag window into a fixed-size, translucent
 * yellow area at the screen origin instead of sizing it to its content.
 */
namespace GarraTix.Windows.DragDrop
{
    using System.Windows;
    using System.Windows.Media;
    using GarraTix.Windows.DragDrop.Helpers;
    using GarraTix.Windows.DragDrop.Implementation;

    public class InsertionVisualFeedback : VisualFeedbackBase
    {
        public InsertionVisualFeedback()
        {
            Opacity = 1;
        }
        public void UpdateWindowLocation(Rect rect)
        {
            // SizeToContent is switched to Manual first so the explicit Width and Height take
            // effect; Background and Opacity are assigned only when they differ.
            if (_dragdropWindow.SizeToContent != SizeToContent.Manual)
                _dragdropWindow.SizeToContent = SizeToContent.Manual;
            _dragdropWindow.Left = 0;
            _dragdropWindow.Top = 0;
            _dragdropWindow.Height = 768;
            _dragdropWindow.Width = 1366;
            Brush brush = Brushes.Yellow;
            if (_dragdropWindow.Background != brush)
            {
                _dragdropWindow.Background = brush;

            }
            if (_dragdropWindow.Opacity != 0.3)
                _dragdropWindow.Opacity = 0.3;
        }
    }
}
