/*
 * Owns the single borderless, topmost, non-activating window that follows the cursor as the drag
 * preview. Content, template and opacity are kept in fields and also pushed to the window when it
 * exists. Values set before Show are copied in when Show builds the window, and values set while
 * it is shown take effect at once. The window sits at the screen cursor minus CursorPositionX and
 * CursorPositionY, so negative offsets put it below and to the right of the pointer. Hide closes
 * and drops the window each time.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace GarraTix.Windows.DragDrop.Implementation
{
    using Debugging;
    using Helpers;

    /// <summary>
    /// Reached only through Instance; the private constructor stops other code from making more.
    /// </summary>
    public class DragVisualFeedback
    {

        private static DragVisualFeedback _instance = null;

        /// <summary>
        /// Created on first access and kept for the life of the app.
        /// </summary>
        public static DragVisualFeedback Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DragVisualFeedback();

                return _instance;
            }
        }   

        /// <summary>
        /// Offsets subtracted from the cursor; -8 puts the preview's top-left 8 units right of and
        /// below the pointer. GiveFeedback handlers may change them, and Hide resets them.
        /// </summary>
        public int CursorPositionX = -8;
        public int CursorPositionY = -8;

        private Window _dragdropWindow;

        private object _Content;
        private DataTemplate _ContentTemplate;
        private double _Opacity;

        #region Constructor
        private DragVisualFeedback()
        {
            // Goes through the property, so the stored value is 1.0 before any window exists.
            Opacity = 1.0;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Each setter stores the value first, then forwards it to the live window if there is one,
        /// so the stored value outlives Hide and reaches the next window.
        /// </summary>
        public object Content
        {
            get => _Content; 
            set
            {
                _Content = value;

                if (_dragdropWindow != null)
                    _dragdropWindow.Content = value;
            }
        }
        public DataTemplate ContentTemplate
        {
            get => _ContentTemplate;
            set
            {
                _ContentTemplate = value;
                if(_dragdropWindow != null)
                    _dragdropWindow.ContentTemplate = value;
            }
        }
        public double Opacity
        {
            get => _Opacity;
            set
            {
                _Opacity = value;
                if (_dragdropWindow != null)
                    _dragdropWindow.Opacity = value;
            }
        }

        /// <summary>
        /// Lets the app-window scan skip the preview itself; null while no window is shown.
        /// </summary>
        public Window DragWindowHandle
        {
            get => _dragdropWindow;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called from Show. Makes the window borderless, transparent, topmost, sized to its
        /// content, out of the taskbar, and ignored by hit testing, drops and activation.
        /// </summary>
        void CreateDragDropWindow()
        {
            if(_dragdropWindow == null)
            {
                _dragdropWindow = new Window();
                _dragdropWindow.WindowStyle = WindowStyle.None;
                _dragdropWindow.AllowsTransparency = true;
                _dragdropWindow.AllowDrop = false;
                _dragdropWindow.Background = null;
                _dragdropWindow.IsHitTestVisible = false;
                _dragdropWindow.SizeToContent = SizeToContent.WidthAndHeight;
                _dragdropWindow.Topmost = true;
                _dragdropWindow.ShowInTaskbar = false;
                _dragdropWindow.Focusable = false;
                // Avoid activating the window. Default false is needed.
                _dragdropWindow.ShowActivated = false;

                // The window long can be read only once the native handle exists, so this runs in
                // SourceInitialized; it ORs two flag bits into the value at index -20.
                _dragdropWindow.SourceInitialized += (sender, args) =>
                {
                    IntPtr handle = ((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(_dragdropWindow)).Handle;
                    int exStyle = (int)Win32.GetWindowLong(handle, -20);
                    Win32.SetWindowLong(handle, -20, exStyle | 0x00080000 | 0x20);
                };

                _dragdropWindow.Content = Content;
                _dragdropWindow.ContentTemplate = ContentTemplate;
                _dragdropWindow.Opacity = Opacity;
                // Places the new window at the cursor before it first appears.
                UpdateWindowLocation();
            }
        }

        #endregion

        public void UpdateWindowLocation(int x = -8, int y = -8)
        {
            if(_dragdropWindow != null)
            {
                Win32.POINT lpPoint;

                if (!Win32.GetCursorPos(out lpPoint))
                    return;

                // If the cursor can't be read, the window stays put. Example: cursor at (400, 200)
                // with offsets (10, 5) gives Left 390 and Top 195.
                _dragdropWindow.Left = lpPoint.X - CursorPositionX;
                _dragdropWindow.Top = lpPoint.Y - CursorPositionY;
            }
        }

        /// <summary>
        /// Depth-first search that checks each child, then its subtree, before the next sibling;
        /// returns the first descendant of the type, or null.
        /// </summary>
        childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// A new window is built on the first Show after construction or after a Hide.
        /// </summary>
        public void Show()
        {
            if (_dragdropWindow == null)
                CreateDragDropWindow();

            _dragdropWindow.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Closes and discards the window, so the next Show builds a fresh one. The stored Content
        /// and ContentTemplate values are kept; the offsets go back to -8 for the next drag.
        /// </summary>
        public void Hide()
        {
            if (_dragdropWindow != null)
            {
                _dragdropWindow.Content = null;
                _dragdropWindow.ContentTemplate = null;
                _dragdropWindow.Close();
                _dragdropWindow = null;
                CursorPositionX = -8;
                CursorPositionY = -8;
            }
        }

        public void Invalidate()
        {
            if(_dragdropWindow != null)
            {
                _dragdropWindow.InvalidateVisual();
            }
        }

        /// <summary>
        /// Centers the window horizontally on the cursor using its current ActualWidth and leaves
        /// Top unchanged.
        /// </summary>
        [Obsolete]
        public void SetHorizontalAlignment()
        {
            if (_dragdropWindow != null)
            {
                Win32.POINT lpPoint;

                if (!Win32.GetCursorPos(out lpPoint))
                    return;

                double width = _dragdropWindow.ActualWidth;
                _dragdropWindow.Left = lpPoint.X - width / 2;
            }

        }
    }
}
