/*
 * Finds an ItemsControl's item containers, by an element inside one or by a point, and reads its
 * selection whatever kind of selector it is.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GarraTix.Windows.DragDrop.Helpers;

internal static class ItemsControlExtensions {
    /// <summary>
    /// The container of this control's item that holds child, or null when child lies in none.
    /// </summary>
    public static UIElement GetItemContainer(this ItemsControl itemsControl, UIElement child) {
        if (child == null) {
            return null;
        }

        return itemsControl.ContainerFromElement(child) as UIElement;
    }

    /// <summary>
    /// The item container under a point relative to the control, or null.
    /// </summary>
    public static UIElement GetItemContainerAt(this ItemsControl itemsControl, Point position) {
        return itemsControl.GetItemContainer(itemsControl.InputHitTest(position) as UIElement);
    }

    /// <summary>
    /// The selected items of a ListBox or MultiSelector, the selected item of another Selector or
    /// a TreeView, else nothing.
    /// </summary>
    public static IEnumerable GetSelectedItems(this ItemsControl itemsControl) {
        if (itemsControl is ListBox) {
            return ((ListBox)itemsControl).SelectedItems;
        }
        if (itemsControl is MultiSelector) {
            return ((MultiSelector)itemsControl).SelectedItems;
        }

        object selectedItem = null;
        if (itemsControl is Selector) {
            selectedItem = ((Selector)itemsControl).SelectedItem;
        }
        else if (itemsControl is TreeView) {
            selectedItem = ((TreeView)itemsControl).SelectedItem;
        }

        return selectedItem != null ? new[] { selectedItem } : new object[0];
    }
}
