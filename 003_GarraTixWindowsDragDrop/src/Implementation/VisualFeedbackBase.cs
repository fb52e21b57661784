/*
 * Base class for a cursor-following preview window. It handles content, template and opacity the
 * same way DragVisualFeedback does, but subclasses create the instances and may replace the
 * placement. Each property stores its value and forwards it to the window if one exists, so Show
 * can build the window later with the values set so far. Show creates the window on demand, Hide
 * closes and discards it, and the default UpdateWindowLocation puts the top-left corner 10 units
 * right of and below the cursor.
 */
using System;
using System.Windows;

using DragResult = System.Windows.DragDropEffects;
using DragAction = System.Windows.DragAction;

namespace GarraTix.Windows.DragDrop.Implementation
{
    using Debugging;
    using Helpers;

    public abstract class VisualFeedbackBase
    {
        /// <summary>
        /// Protected so subclasses can reach the window, for example when overriding
        /// UpdateWindowLocation; null while none is shown.
        /// </summary>
        protected Window _dragdropWindow;

        private object _Content;
        private DataTemplate _ContentTemplate;
        /// <summary>
        /// Nothing here sets a starting value, so this is 0 until assigned, and a window shown
        /// before then is fully transparent.
        /// </summary>
        private double _Opacity;

        public object Content
        {
            get { return _Content; }
            set
            {
                _Content = value;

                if (_dragdropWindow != null)
                    _dragdropWindow.Content = value;
            }
        }
        public DataTemplate ContentTemplate
        {
            get { return _ContentTemplate; }
            set
            {
                _ContentTemplate = value;
                if (_dragdropWindow != null)
                    _dragdropWindow.ContentTemplate = value;
            }
        }
        public double Opacity
        {
            get { return _Opacity; }
            set
            {
                _Opacity = value;
                if (_dragdropWindow != null)
                    _dragdropWindow.Opacity = value;
            }
        }

        void CreateDragDropWindow()
        {
            if (_dragdropWindow == null)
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

                // The style change needs the native handle, which exists only from
                // SourceInitialized on. Any failure is swallowed, leaving the window with its
                // default style.
                _dragdropWindow.SourceInitialized += (sender, args) =>
                {
                    try
                    {
                        IntPtr handle = ((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(_dragdropWindow)).Handle;
                        int exStyle = (int)Win32.GetWindowLong(handle, -20);
                        Win32.SetWindowLong(handle, -20, exStyle | 0x00080000 | 0x20);
                    }
                    catch (Exception)
                    {
                        
                    }
                    
                };

                _dragdropWindow.Content = Content;
                _dragdropWindow.ContentTemplate = ContentTemplate;
                _dragdropWindow.Opacity = Opacity;
                // This call is virtual, so a subclass's placement applies to the new window too.
                UpdateWindowLocation();
            }
        }

        #region Public Methods

        public void Show()
        {
            if (_dragdropWindow == null)
                CreateDragDropWindow();

            _dragdropWindow.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// After this, the next Show builds a new window; the stored Content, ContentTemplate and
        /// Opacity carry over to it.
        /// </summary>
        public void Hide()
        {
            if(_dragdropWindow != null)
            {
                _dragdropWindow.Close();
                _dragdropWindow.ContentTemplate = null;
                _dragdropWindow.Content = null;
                _dragdropWindow = null;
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
        /// If the cursor can't be read, nothing moves. Example: cursor at (300, 120) puts the
        /// window at Left 310, Top 130.
        /// </summary>
        public virtual void UpdateWindowLocation()
        {
            if (_dragdropWindow != null)
            {
                Win32.POINT lpPoint;

                if (!Win32.GetCursorPos(out lpPoint))
                    return;

                _dragdropWindow.Left = lpPoint.X + 10;
                _dragdropWindow.Top = lpPoint.Y + 10;
            }
        }
        #endregion

    }
}
