/*
 * Holds shared constants; VisualFeedbackOpacity is 0.5, which is half-transparent on the usual
 * 0-to-1 opacity scale.
 */
namespace GarraTix.Windows.DragDrop.Implementation
{
    public static class DragDropConstants
    {
        public const double VisualFeedbackOpacity = 0.5;
    }
}
