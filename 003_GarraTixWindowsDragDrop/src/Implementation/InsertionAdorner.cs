namespace GarraTix.Windows.DragDrop.Implementation
{
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Insertion marker: a line on the item container's top or bottom edge (left or right edge
    /// for a horizontal panel), chosen by isInFirstHalf. It adds itself to the given layer and
    /// takes no mouse input.
    /// </summary>
    internal class InsertionAdorner : Adorner
    {
        private static readonly Pen LinePen = new Pen(Brushes.Gray, 2);

        private readonly bool _hasVerticalOrientation;
        private readonly bool _isInFirstHalf;
        private readonly AdornerLayer _adornerLayer;

        public InsertionAdorner(bool hasVerticalOrientation, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            _hasVerticalOrientation = hasVerticalOrientation;
            _isInFirstHalf = isInFirstHalf;
            _adornerLayer = adornerLayer;
            IsHitTestVisible = false;

            _adornerLayer.Add(this);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Size size = AdornedElement.RenderSize;

            if (_hasVerticalOrientation)
            {
                double y = _isInFirstHalf ? 0 : size.Height;
                drawingContext.DrawLine(LinePen, new Point(0, y), new Point(size.Width, y));
            }
            else
            {
                double x = _isInFirstHalf ? 0 : size.Width;
                drawingContext.DrawLine(LinePen, new Point(x, 0), new Point(x, size.Height));
            }
        }

        public void Detach()
        {
            _adornerLayer.Remove(this);
        }
    }
}
