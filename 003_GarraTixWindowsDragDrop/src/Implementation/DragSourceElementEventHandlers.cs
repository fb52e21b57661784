/*
 * Static WPF event handlers that carry a drag from mouse-down to drop on an element with attached
 * drag-and-drop support. Mouse-down builds a DragDropInfo held in the shared
 * DragDrop._dragDropInfo field. A later mouse move on the same element, once any minimum-move
 * threshold is met, asks the source handler for data, shows the preview window and runs
 * DoDragDrop. While that call runs, QueryContinueDrag chooses between continue, drop and cancel,
 * and GiveFeedback keeps the preview's content, opacity and position current. After DoDragDrop
 * returns, the preview is hidden, the handler is told the resulting effects and the shared state
 * is cleared.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;

namespace GarraTix.Windows.DragDrop.Implementation
{
    using Debugging;
    using Helpers;

    internal class DragSourceElementEventHandlers
    {
        /// <summary>
        /// Forwards to a field on DragDrop, so all these static handlers share one drag state.
        /// </summary>
        static DragDropInfo _dragDropInfo 
        { 
            get { return DragDrop._dragDropInfo; }
            set { DragDrop._dragDropInfo = value; }
        }

        public DragSourceElementEventHandlers(ref DragDropInfo dragDropInfo)
        {

        }

        #region Attached event handles for elements with attached DD handler support


        /// <summary>
        /// Any exception from the DragDropInfo constructor, such as a scroll bar hit, a
        /// non-UIElement sender, a disabled button or a missing handler, is caught. That leaves no
        /// drag state and the event unhandled, so the control's normal mouse behavior still runs.
        /// </summary>
        public static void DragSource_PreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Diagnostics.LogInfo("Mouse down on drag source element", sender);

                // Replaces any earlier state, so each press starts a new pending drag.
                _dragDropInfo = new DragDropInfo(sender, e);

                if(sender is ItemsControl)
                {
                    ItemsControl itemsControl = (ItemsControl)sender;
                    // Looks up the item container from the element the press originated on.
                    UIElement itemContainer = itemsControl.GetItemContainer((UIElement)e.OriginalSource);

                    if (itemContainer != null)
                    {
                        var ic = ItemsControl.ItemsControlFromItemContainer(itemContainer);
                        if(ic != null)
                        {
                            var panel = ic.ItemsSource == null ? ic.Items : null;
                            var item = ic.ItemContainerGenerator.ItemFromContainer(itemContainer);

                            var selectedItems = itemsControl.GetSelectedItems().Cast<object>();
                            var firstSelected = selectedItems.Count() <= 1 ? Enumerable.Repeat(item, 1) : null;
                        }
                    }
                    else
                    {
                        var panel = itemsControl.ItemsSource == null ? itemsControl.Items : null;
                    }

                }
                
            }
            catch (Exception ex)
            {
                if (DragDrop.IsDebugging)
                    DebugHelper.Log("Failed to initialize DD operation", ex);

                _dragDropInfo = null;
                e.Handled = false;
            }
        }

        /// <summary>
        /// Clears the pending state no matter which element raised the event, so moving without a
        /// new press can't begin a drag.
        /// </summary>
        public static void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Console.WriteLine("MOUSE BUTTON UP");
            _dragDropInfo = null;
        }

        /// <summary>
        /// Starts the drag on the first qualifying move and stays in this call until the drag
        /// finishes.
        /// </summary>
        public static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Only the source element that took the mouse down handles the move, so an outer drag
            // source does not start the drag of an inner one; moves over its children count.
            if (_dragDropInfo != null && sender != _dragDropInfo.DragSourceElement)
                return;

            // Runs only between a press and the start of a drag; null state means no press is
            // pending.
            if (_dragDropInfo != null && !_dragDropInfo.IsDragActive)
            {
                bool startDrag = false;
                // With the minimum move enabled, the drag waits until DragDropHelpers reports the
                // pointer has moved far enough from DragStartPosition; without it, the first move
                // starts the drag.
                if (_dragDropInfo.IsDragStartMinMoveEnabled)
                {
                    if(DragDropHelpers.IsStartDragMoveEnough(_dragDropInfo.DragStartPosition, e.GetPosition(_dragDropInfo.DragSourceElement)))
                        startDrag = true;
                }
                else
                    startDrag = true;

                if (startDrag)
                {
                    DragDropHelpers.InvokeHandler(() =>
                        _dragDropInfo.DragSourceHandler.OnDragStart(_dragDropInfo.DragSourceDataInfo));

                    // If Data is still null, no drag starts and the state is kept, so the next
                    // move calls OnDragStart again.
                    if (_dragDropInfo.DragSourceDataInfo.Data != null)
                    {
                        _dragDropInfo.IsDragActive = true;
                        Diagnostics.LogInfo("Drag & Drop started");

                        // subscribe to internal QueryContinue handler
                        _dragDropInfo.DragSourceElement.QueryContinueDrag += DragSourceElement_QueryContinueDrag;

                        // The preview content is set before Show, so the window Show creates is
                        // built with it.
                        _dragDropInfo.SetDefaultVisualFeedback();

                        DragVisualFeedback.Instance.Show();

                        // start DoDragDrop operation
                        DragDropEffects effects = DragDropHelpers.DoDragDrop(_dragDropInfo);

                        // After DoDragDrop returns, the preview and insertion adorner are removed
                        // before OnDropped is called, then the subscription and state are cleared.
                        DragVisualFeedback.Instance.Hide();
                        DropTargetElementEventHandlers.HideInsertionAdorner();

                        // notify drag source handler about effects
                        _dragDropInfo.DragSourceHandler.OnDropped(_dragDropInfo.DragSourceDataInfo, effects);

                        // The handler is static and added on each drag start, so without this
                        // removal a second drag would run it twice.
                        _dragDropInfo.DragSourceElement.QueryContinueDrag -= DragSourceElement_QueryContinueDrag;
                        Diagnostics.LogInfo("Drag & Drop stopped");
                        _dragDropInfo.IsDragActive = false;
                        // Clearing the state stops later moves from starting a new drag until
                        // another press.
                        _dragDropInfo = null;
                    }
                    else
                    {
                        Diagnostics.LogWarning("Can't start DD because OnDragStart() didn't set valid values for Effects or Data in DragSourceDataInfo");
                    }
                }
            }
        }

        /// <summary>
        /// Unless the handler sets UseCustomHandling, this picks the action itself and marks the
        /// event handled. The order is handler cancel, then drop now, then Escape, then the mouse
        /// buttons.
        /// </summary>
        static void DragSourceElement_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (_dragDropInfo != null)
            {
                // create ContinueDragInfo based on QueryContinueDragEventArgs
                QueryContinueDragInfo queryContinueInfo = new QueryContinueDragInfo(e);

                DragDropHelpers.InvokeHandler(() =>
                    _dragDropInfo.DragSourceHandler.QueryContinueDrag(queryContinueInfo));

                if (!queryContinueInfo.UseCustomHandling)
                {
                    e.Handled = true;
                    if (queryContinueInfo.CancelDragOperation)
                    {
                        e.Action = DragAction.Cancel;
                    }
                    else if (queryContinueInfo.DropNow)
                    {
                        e.Action = DragAction.Drop;
                    }
                    else
                    {
                        // Escape cancels only if the handler did not ask to suppress it.
                        bool suppressEscapeKeyCancelsDD = queryContinueInfo.SuppressEscKey;

                        if (e.EscapePressed && suppressEscapeKeyCancelsDD == false)
                        {
                            e.Action = DragAction.Cancel;
                        }
                        else
                        {
                            // Defaults to Drop and switches to Continue while any enabled button
                            // is still down. Example: in a right-button drag with only right
                            // enabled, holding right continues; releasing it drops even if the
                            // left button is down.
                            e.Action = DragAction.Drop;

                            // if no mouse buttons are pressed, Continue should become Drop
                            if (e.KeyStates.IsSet(DragDropKeyStates.LeftMouseButton) &&
                                _dragDropInfo.IsLeftMouseButtonDragEnabled)
                            {
                                e.Action = DragAction.Continue;
                            }

                            if (e.KeyStates.IsSet(DragDropKeyStates.RightMouseButton) && _dragDropInfo.IsRightMouseButtonDragEnabled)
                            {
                                e.Action = DragAction.Continue;
                            }

                            if (e.KeyStates.IsSet(DragDropKeyStates.MiddleMouseButton) && _dragDropInfo.IsMiddleMouseButtonDragEnabled)
                            {
                                e.Action = DragAction.Continue;
                            }
                        }
                    }
                }
            }
        }

        #region Added 1.12 handling some drag drop view window cases
        /// <summary>
        /// Tests the screen cursor against each shown app window's Left, Top and actual size,
        /// skipping the drag window, which would otherwise always contain the cursor. Any failure
        /// counts as not over a window.
        /// </summary>
        private static bool IsMouseOverAnyWindowOfThisApp()
        {
            try
            {
                System.Windows.Application app = System.Windows.Application.Current;
                if (app != null && app.Windows != null)
                {
                    Win32.POINT p;
                    if (Win32.GetCursorPos(out p))
                    {
                        foreach (System.Windows.Window wnd in app.Windows)
                        {
                            PresentationSource source = PresentationSource.FromVisual(wnd);
                            if (wnd != DragVisualFeedback.Instance.DragWindowHandle && source != null)
                            {
                                // The cursor comes in screen pixels; the window's bounds are in
                                // device-independent units.
                                Point pt = source.CompositionTarget.TransformFromDevice.Transform(new Point(p.X, p.Y));
                                if (pt.X >= wnd.Left && pt.X <= wnd.Left + wnd.ActualWidth &&
                                    pt.Y >= wnd.Top && pt.Y <= wnd.Top + wnd.ActualHeight)
                                    return true;
                            }
                        }
                    }
                }
            }
            catch { }
            return false;
        }
        #endregion

        /// <summary>
        /// Called repeatedly while the drag runs; it does nothing unless a drag is active.
        /// </summary>
        public static void DragSource_PreviewGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (_dragDropInfo != null && _dragDropInfo.IsDragActive)
            {
                #region Handle over another window of the same app
                // Outside the app's windows the preview is made invisible and no handler feedback
                // is asked for. Inside them it keeps the opacity a handling drop target gave it.
                if (!IsMouseOverAnyWindowOfThisApp())
                {
                    DragVisualFeedback.Instance.Opacity = 0.0;
                    return;
                }
                else
                    DragVisualFeedback.Instance.Opacity = _dragDropInfo.IsTargetHandlingVisualFeedback ? _dragDropInfo.TargetVisualFeedbackOpacity : 1.0;
                #endregion

                // The handler gets a copy of the preview's content, template and opacity plus the
                // current cursor offsets, and may change them and set Handled.
                IDragVisualFeedbackInfo info = _dragDropInfo.GetCurrentVisualFeedback();
                info.CursorPositionX = DragVisualFeedback.Instance.CursorPositionX;
                info.CursorPositionY = DragVisualFeedback.Instance.CursorPositionY;

                // With no current drop target info, the handler still gets an object, with its tag
                // and effects left at their defaults.
                DropTargetInfoForDragSource dropTargetInfo = new DropTargetInfoForDragSource();
                if (_dragDropInfo.CurrentDropTargetDataInfo != null)
                {
                    dropTargetInfo.Tag = _dragDropInfo.CurrentDropTargetDataInfo.DropTargetTag;
                    dropTargetInfo.Effects = _dragDropInfo.CurrentDropTargetDataInfo.Effects;
                }
                _dragDropInfo.DragSourceHandler.OnGiveFeedback(
                    _dragDropInfo.DragSourceDataInfo,
                    info,
                    dropTargetInfo);

                // Only a handled info replaces the preview and cursor offset. Otherwise defaults
                // are applied again on every tick, unless a drop target handles the feedback.
                if (info.Handled == true)
                {
                    _dragDropInfo.SetVisualFeedback(info);
                    DragVisualFeedback.Instance.CursorPositionX = info.CursorPositionX;
                    DragVisualFeedback.Instance.CursorPositionY = info.CursorPositionY;

                    // The system drag cursors are replaced only when a cursor is given; turning
                    // off UseDefaultCursors and marking the event handled stops WPF from setting
                    // its own.
                    if (info.Cursor != null)
                    {
                        // set the mouse cursor immediately
                        Mouse.SetCursor(info.Cursor);
                        e.UseDefaultCursors = false;
                        e.Handled = true;
                    }
                }
                else if (!_dragDropInfo.IsTargetHandlingVisualFeedback)
                {
                    // set default visual feedback or none (for this DD operation)
                    _dragDropInfo.SetDefaultVisualFeedback();
                }

                // Moves the preview to the cursor minus the current offsets. Example: cursor at
                // (500, 300) with offsets of -8 gives Left 508 and Top 308.
                DragVisualFeedback.Instance.UpdateWindowLocation(-8, -8);
            }
        }
        #endregion

    }
}
