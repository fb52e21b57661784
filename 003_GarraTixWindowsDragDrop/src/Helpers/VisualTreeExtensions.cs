/*
 * Extension methods that search the visual tree: upward for the nearest ancestor assignable to a
 * generic type or exactly matching a runtime Type, and downward for descendants of a type in
 * depth-first order.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace GarraTix.Windows.DragDrop.Helpers {
  internal static class VisualTreeExtensions {
    /// <summary>
    /// With checkFirstElement the element itself is returned when it is already a T; otherwise the
    /// search starts at its parent.
    /// </summary>
    public static T GetVisualAncestor<T>(this DependencyObject d, bool checkFirstElement) where T : class {
      if (checkFirstElement) {
        // first check this uielement
        var ret = d as T;

        // if found, return it
        if (ret != null) {
          return ret;
        }
      }

      // otherwise get real parent control
      return GetVisualAncestor<T>(d);
    }

    /// <summary>
    /// Retrieves the visual tree ancestor of the specified type.
    /// </summary>
    /// <param name="d">The dependency object of the visual tree.</param>
    /// <returns>The visual ancestor, or null if not exist.</returns>
    public static T GetVisualAncestor<T>(this DependencyObject d) where T : class {
      // The start element is never tested; the first parent assignable to T wins, so derived types
      // match.
      DependencyObject iteration = VisualTreeHelper.GetParent(d);

      while (iteration != null) {

        var ancestor = iteration as T;

        if (ancestor != null) {
          return ancestor;
        }

        // not matching any, iterate up
        iteration = VisualTreeHelper.GetParent(iteration);
      }

      return null;
    }

    public static DependencyObject GetVisualAncestor(this DependencyObject d, System.Type type) {

      DependencyObject iteration = VisualTreeHelper.GetParent(d);

      while (iteration != null) {
        var iterationType = iteration.GetType();

        // Exact type comparison: a subclass of the requested type does not match.
        if (iterationType == type) {
          return iteration;
        }

        iteration = VisualTreeHelper.GetParent(iteration);
      }

      return null;
    }

    /// <summary>
    /// Returns the first match in the depth-first order of GetVisualDescendents, or null.
    /// </summary>
    public static T GetVisualDescendent<T>(this DependencyObject d) where T : DependencyObject {
      foreach (T descendent in GetVisualDescendents<T>(d)) {
        return descendent;
      }
      return null;
    }

    /// <summary>
    /// Lazily yields matches in pre-order: a child, then its whole subtree, then the next sibling;
    /// children of a matching element are still searched.
    /// </summary>
    public static IEnumerable<T> GetVisualDescendents<T>(this DependencyObject d) where T : DependencyObject {
      int count = VisualTreeHelper.GetChildrenCount(d);

      for (int i = 0; i < count; i++) {
        var child = VisualTreeHelper.GetChild(d, i);

        // First check the child
        if (child is T) {
          yield return (T)child;
        }

        // Also check for any descendents of the children
        foreach (T descendent in GetVisualDescendents<T>(child)) {
          yield return descendent;
        }
      }
    }
  }
}
