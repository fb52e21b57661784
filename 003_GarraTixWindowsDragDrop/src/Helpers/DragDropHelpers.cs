/*
 * Small stateless helpers for the drag-drop code: telling scroll-bar presses from drag starts,
 * checking the drag threshold, running client handlers while optionally tolerating
 * NotImplementedException, starting the WPF drag loop, walking visual ancestors with a stop
 * predicate, and working out item orientation and halves.
 */
using System;
using GarraTix.Windows.DragDrop.Debugging;
using GarraTix.Windows.DragDrop.Implementation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using GarraTix.Windows.DragDrop.DefaultHandlers.DragSource;

namespace GarraTix.Windows.DragDrop.Helpers;

internal static class DragDropHelpers {
    /// <summary>
    /// True when the element hit at the mouse position, relative to the sender, has a ScrollBar
    /// ancestor.
    /// </summary>
    public static bool HitTestScrollBar(object sender, MouseButtonEventArgs e) {
        return VisualTreeHelper.HitTest((Visual)sender, e.GetPosition((IInputElement)sender)).VisualHit.GetVisualAncestor<ScrollBar>() != null;
    }

    /// <summary>
    /// Either axis alone is enough and the test is inclusive: with both minimums at 4, a move of
    /// (1, 4) counts.
    /// </summary>
    public static bool IsStartDragMoveEnough(Point initialMousePosition, Point currentPosition) {
        return (Math.Abs(currentPosition.X - initialMousePosition.X) >= SystemParameters.MinimumHorizontalDragDistance ||
            Math.Abs(currentPosition.Y - initialMousePosition.Y) >= SystemParameters.MinimumVerticalDragDistance);
    }

    // Wrapper around calling event handler methods
    // Throws or ignores exceptions if the client handler is not implemented
    public static bool InvokeHandler(Action action) {
        // Only NotImplementedException is swallowed and reported as false; other exceptions still
        // propagate.
        if (DragDrop.CatchNotImplementedExceptionInHandlers) {
            try {
                action();
                return true;
            } catch (NotImplementedException) {
            }
        }
        else {
            action();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Blocks in the WPF drag loop until drop or cancel and returns the effect the target reported.
    /// </summary>
    public static DragDropEffects DoDragDrop(DragDropInfo dragDropInfo) {
        return System.Windows.DragDrop.DoDragDrop(dragDropInfo.DragSourceElement, dragDropInfo.DragSourceDataInfo.Data, dragDropInfo.DragSourceDataInfo.Effects);
    }

    /// <summary>
    /// The walk starts above the child, so an element is not its own ancestor; a match also stops
    /// the walk.
    /// </summary>
    public static bool IsVisualAncestor(this UIElement parent, UIElement child) {
        bool result = false;

        FindNextVisualAncestor(child, element => {
            if (element == parent) {
                result = true;
            }

            return result;
            }, false);

        return result;
    }

    /// <summary>
    /// Visits ancestors nearest first until the predicate returns true or the root is passed; a
    /// null element or predicate does nothing.
    /// </summary>
    public static void FindNextVisualAncestor(UIElement element, Predicate<UIElement> action, bool checkStartElement = false) {
        if (element == null || action == null) {
            return;
        }

        UIElement nextElement = null;

        if (checkStartElement) {
            nextElement = element;
        }
        else {
            nextElement = element.GetVisualAncestor<UIElement>();
        }

        while (true) {
            if (nextElement == null || action(nextElement)) {
                break;
            }

            nextElement = nextElement.GetVisualAncestor<UIElement>();
        }
    }

    /// <summary>
    /// The point must be relative to the container: for a height of 40, Y 19.9 is in the first half
    /// and Y 20 is not.
    /// </summary>
    public static bool IsInFirstHalf(this FrameworkElement container, Point clickedPoint, bool hasVerticalOrientation) {
        if (hasVerticalOrientation) {
            return (clickedPoint.Y < container.ActualHeight / 2);
        }
        else {
            return (clickedPoint.X < container.ActualWidth / 2);
        }
    }

    /// <summary>
    /// Only the direct visual parent is read; a null container or any other panel type yields
    /// vertical.
    /// </summary>
    public static bool HasVerticalOrientation(this FrameworkElement itemContainer) {
        bool hasVerticalOrientation = true;

        if (itemContainer != null) {
            Panel itemsPanel = VisualTreeHelper.GetParent(itemContainer) as Panel;

            if (itemsPanel is StackPanel) {
                hasVerticalOrientation = (((StackPanel)itemsPanel).Orientation == Orientation.Vertical);
            }
            else if (itemsPanel is WrapPanel) {
                hasVerticalOrientation = (((WrapPanel)itemsPanel).Orientation == Orientation.Vertical);
            }
        }

        return hasVerticalOrientation;
    }
}
