/*
 * Captures, at mouse-down, everything one drag needs from its source element, and then drives the
 * shared drag preview from it. The constructor checks the sender and the pressed button and reads
 * the element's attached DragDrop settings. It then resolves a drag source handler, falling back
 * to a default one when allowed. If default visual feedback is on, it also snapshots the element
 * into a brush-filled rectangle. Later, SetDefaultVisualFeedback and SetVisualFeedback write
 * content, template and opacity into the DragVisualFeedback singleton, and
 * GetCurrentVisualFeedback copies those values back out for a handler to edit. Any failed check
 * throws, so no instance is returned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace GarraTix.Windows.DragDrop.Implementation
{
    using Helpers;
    using Debugging;
    using DefaultHandlers.DragSource;
    using System.Windows.Shapes;

    /// <summary>
    /// One instance is made per button press on a drag source. The event handlers hold it in
    /// DragDrop._dragDropInfo until the drag ends or the button is released.
    /// </summary>
    internal class DragDropInfo
    {
        /// <summary>
        /// Stored in the source element's own coordinates; the move handler measures later
        /// positions against it for the minimum-move check.
        /// </summary>
        public Point DragStartPosition { get; private set; }
        public UIElement DragSourceElement { get; private set; }
        /// <summary>
        /// Becomes true only once OnDragStart has supplied data and the drag is about to run; while
        /// true, further mouse moves don't start a second drag.
        /// </summary>
        public bool IsDragActive { get; set; }
        /// <summary>
        /// The handler's OnDragStart fills this in, and a null Data afterwards stops the drag from
        /// starting.
        /// </summary>
        public DragSourceDataInfo DragSourceDataInfo { get; set; }
        public IDragSourceHandler DragSourceHandler { get; private set; }
        public bool IsDragStartMinMoveEnabled { get; private set; }
        public bool UseDefaultDragSourceHandler { get; private set; }
        /// <summary>
        /// Decides whether a snapshot of the source is taken and shown when no default template is
        /// set.
        /// </summary>
        private bool IsDefaultVisualFeedbackEnabled;
        public bool IsLeftMouseButtonDragEnabled { get; private set; }
        public bool IsRightMouseButtonDragEnabled { get; private set; }
        public bool IsMiddleMouseButtonDragEnabled { get; private set; }
        /// <summary>
        /// Opacity the default feedback gives the preview window; the constructor overwrites it
        /// from the element's attached setting.
        /// </summary>
        private double DragWindowOpacity = 1.0;

        /// <summary>
        /// Rectangle painted with DragSourceVisualBrush and sized to the element's actual size; it
        /// stays null if default feedback is off or the source is not a FrameworkElement.
        /// </summary>
        Rectangle DragSourceSnapshot;

        public VisualBrush DragSourceVisualBrush { get; private set; }

        /// <summary>
        /// Set from outside this class; GiveFeedback passes its tag and effects on to the source
        /// handler.
        /// </summary>
        public IDropTargetDataInfo CurrentDropTargetDataInfo { get; set; }

        /// <summary>
        /// While a drop target drives the preview, GiveFeedback stops resetting it to defaults and
        /// uses TargetVisualFeedbackOpacity inside the app's windows.
        /// </summary>
        public bool IsTargetHandlingVisualFeedback { get; set; }
        public double TargetVisualFeedbackOpacity { get; set; }

        public DragDropInfo(object sender, MouseButtonEventArgs e)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");

            if (e == null)
                throw new ArgumentNullException("e");

            // A press on a scroll bar inside the source must scroll rather than drag, so this
            // throws; the mouse-down handler catches it and clears the drag state.
            if (DragDropHelpers.HitTestScrollBar(sender, e))
            {
                Diagnostics.LogError("Can't initialize drag&drop on scroll bar");
                throw new InvalidOperationException("Can't initialize drag&drop on scroll bar");
            }

            DragSourceElement = sender as UIElement;
            if (DragSourceElement == null)
            {
                Diagnostics.LogError("Drag source is not UIElement");
                throw new ArgumentException("sender is not UIElement");
            }

            // Kept relative to the source, so the later distance check does not depend on where
            // the element sits on screen.
            DragStartPosition = e.GetPosition(DragSourceElement);

            UseDefaultDragSourceHandler = DragDrop.GetUseDefaultDragSourceHandler(DragSourceElement);

            IsLeftMouseButtonDragEnabled = DragDrop.GetIsLeftMouseButtonDragEnabled(DragSourceElement);
            IsRightMouseButtonDragEnabled = DragDrop.GetIsRightMouseButtonDragEnabled(DragSourceElement);
            IsMiddleMouseButtonDragEnabled = DragDrop.GetIsMiddleMouseButtonDragEnabled(DragSourceElement);

            // Any enabled button that is down is enough. Example: with only left-button drag
            // enabled, a press with just the right button leaves allowDrag false and throws below.
            bool allowDrag = false;
            if (IsLeftMouseButtonDragEnabled && e.LeftButton == MouseButtonState.Pressed)
                allowDrag = true;

            if (IsRightMouseButtonDragEnabled && e.RightButton == MouseButtonState.Pressed)
                allowDrag = true;

            if (IsMiddleMouseButtonDragEnabled && e.MiddleButton == MouseButtonState.Pressed)
                allowDrag = true;

            if (!allowDrag)
            {
                Diagnostics.LogError("Can't init DD, mouse button used is not enabled for dragging on source element");
                throw new InvalidOperationException("Can't init DD, mouse button used is not enabled for dragging on source element");
            }

            // The attached value may be any object; one that isn't an IDragSourceHandler is
            // treated the same as none.
            DragSourceHandler = DragDrop.GetDragSourceHandler(DragSourceElement) as IDragSourceHandler;
            if (DragSourceHandler == null)
            {
                Diagnostics.LogWarning("Source element doesn't implement IDragSourceHandler");

                if (UseDefaultDragSourceHandler)
                {
                    // can't find IDragSource implementation on element, so Default drag source handler will be used
                    Diagnostics.LogInfo("A default drag source handler will be used for this element");
                    DragSourceHandler = DefaultDragSourceHandlerFactory.Create(DragSourceElement);
                }
                else
                {
                    Diagnostics.LogError("A default drag source handler is turned off also");
                    throw new InvalidOperationException("Source element doesn't implement IDragSourceHandler and default handler is turned off");
                }
            }

            // Created for the source element here; the handler's OnDragStart later fills it in.
            DragSourceDataInfo = new DragSourceDataInfo(DragSourceElement);

            IsDragStartMinMoveEnabled = DragDrop.GetIsDragStartMinMoveEnabled(DragSourceElement);
            DragWindowOpacity = DragDrop.GetDragWindowOpacity(DragSourceElement);

            IsDefaultVisualFeedbackEnabled = DragDrop.GetIsDefaultVisualFeedbackEnabled(DragSourceElement);
            // A value that isn't a DataTemplate becomes null here, which lets
            // SetDefaultVisualFeedback fall through to the snapshot or to empty content.
            DragSourceVisualFeedbackDefaultTemplate = DragDrop.GetDragSourceVisualFeedbackDefaultTemplate(DragSourceElement) as DataTemplate;
            // The snapshot is taken at mouse-down, using the element's actual size at that moment.
            if(IsDefaultVisualFeedbackEnabled)
                GetDragSourceVisualBrush();
        }

        #region Default VisualFeedback info
        public DataTemplate DragSourceVisualFeedbackDefaultTemplate { get; private set; }
        #endregion


        /// <summary>
        /// Only FrameworkElement exposes ActualWidth and ActualHeight, so other sources get no
        /// brush or snapshot.
        /// </summary>
        private void GetDragSourceVisualBrush()
        {
            FrameworkElement el = DragSourceElement as FrameworkElement;
            if (el != null)
            {
                DragSourceVisualBrush = new VisualBrush(el);
                DragSourceSnapshot = new Rectangle() {
                    Fill = DragSourceVisualBrush,
                    Width = el.ActualWidth,
                    Height = el.ActualHeight
                };
            }
        }

        /// <summary>
        /// Copies the singleton preview's current values into a new DropTargetVisualFeedbackInfo so
        /// a handler can edit them without touching the preview; they apply only through
        /// SetVisualFeedback.
        /// </summary>
        public IDragVisualFeedbackInfo GetCurrentVisualFeedback()
        {
            IDragVisualFeedbackInfo info = new DropTargetVisualFeedbackInfo();

            info.Content = DragVisualFeedback.Instance.Content;
            info.ContentTemplate = DragVisualFeedback.Instance.ContentTemplate;
            info.Opacity = DragVisualFeedback.Instance.Opacity;

            return info;
        }

        /// <summary>
        /// Precedence: a default template renders the dragged Data; without one, the snapshot is
        /// shown if default feedback is enabled; otherwise the content is empty. Opacity is always
        /// reset to the element's drag window opacity.
        /// </summary>
        public void SetDefaultVisualFeedback()
        {
            if(DragSourceVisualFeedbackDefaultTemplate != null)
            {
                DragVisualFeedback.Instance.ContentTemplate = DragSourceVisualFeedbackDefaultTemplate;
                DragVisualFeedback.Instance.Content = DragSourceDataInfo.Data;
            }
            else if (IsDefaultVisualFeedbackEnabled)
            {
                DragVisualFeedback.Instance.ContentTemplate = null;
                DragVisualFeedback.Instance.Content = DragSourceSnapshot;
            }
            else
            {
                DragVisualFeedback.Instance.ContentTemplate = null;
                DragVisualFeedback.Instance.Content = null;
            }

            DragVisualFeedback.Instance.Opacity = DragWindowOpacity;
        }

        /// <summary>
        /// Null restores the defaults. Otherwise the template and content are assigned only when
        /// they differ by reference, so an unchanged value does not reset what the window shows;
        /// opacity is always copied.
        /// </summary>
        public void SetVisualFeedback(IDragVisualFeedbackInfo info = null)
        {
            if (info == null)
            {
                this.SetDefaultVisualFeedback();
                return;
            }
            else if (!(DragVisualFeedback.Instance.ContentTemplate == info.ContentTemplate))
            {
                DragVisualFeedback.Instance.ContentTemplate = info.ContentTemplate;
            }

            if (DragVisualFeedback.Instance.Content != info.Content)
            {
                DragVisualFeedback.Instance.Content = info.Content;
            }

            DragVisualFeedback.Instance.Opacity = info.Opacity;
        }
    }
}
