/*
 * Keeps per-drag state for elements marked as drag-over targets on the visual ancestor chain of
 * the element under the pointer. PreviewDragEnter rebuilds a shared static list, resolving each
 * element's handler, attached or default, and its delay, then raises OnDragEnter. PreviewDragOver
 * raises OnDragOver on every listed element and OnDelayElapsed once per element after its delay.
 * PreviewDragLeave and PreviewDragDrop raise OnDragLeave, remove entries and clear IsDragOver.
 * Enter must run first, since the list and the shared source data are only created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using GarraTix.Windows.DragDrop.Debugging;
using GarraTix.Windows.DragDrop.DefaultHandlers.DragOver;
using GarraTix.Windows.DragDrop.Helpers;

namespace GarraTix.Windows.DragDrop.Implementation.DragOver;

internal class DragOverTargetElementEventHandlers {
    #region Classes

    /// <summary>
    /// One entry per element collected on drag enter; the start time is taken when the entry is
    /// built, so delays count from drag enter, not from the first drag over.
    /// </summary>
    class DragOverElementInfo {
        // DragOver element
        public UIElement Element {
            get; set;
        }
        // DragOver handler of the element
        public IDragOverHandler Handler {
            get; set;
        }
        // Indicates whether the DelayElapsed handler was signaled
        public bool IsHandled {
            get; set;
        }
        // DragOverDelay of the element
        public double Delay {
            get; set;
        }
        // Specifies when the DragOver event started
        public DateTime DragOverStartTime {
            get; set;
        }

        // Constructor
        public DragOverElementInfo() {
            // Set the start time when DragOver event started
            this.DragOverStartTime = DateTime.Now;
        }

        // Returns true if the DragOverDelay has elapsed
        public bool IsDelayElapsed {
            get {
                // Delay is in seconds and the test is strict: with a Delay of 0.5, 0.4 s after
                // entry gives false and 0.6 s gives true.
                TimeSpan dragDuration = (DateTime.Now.Subtract(this.DragOverStartTime));

                // Compare duration of the DragOver event with the set delay
                return (dragDuration.TotalSeconds > this.Delay);
            }
        }
    }

    #endregion //Classes

    #region Private Fields

    // List of DragOver elements
    static List<DragOverElementInfo> DragOverElements;
    /// <summary>
    /// Source data handed to every handler call of the current drag; set on each drag enter and
    /// reused by drag over and leave.
    /// </summary>
    static IDragSourceDataInfo _dragSourceDataInfo;

    /// <summary>
    /// Forwards to DragDrop._dragDropInfo, so the drag info is shared with that class rather than
    /// held here.
    /// </summary>
    static DragDropInfo _dragDropInfo {
        get {
            return DragDrop._dragDropInfo;
        }
        set {
            DragDrop._dragDropInfo = value;
        }
    }

    #endregion Private Fields

    #region Protected methods

    // Executes on the PreviewDragEnter event
    public static void DragOverTarget_PreviewDragEnter(object sender, DragEventArgs e) {
        // Non-null info lets handlers see the library's own source data; otherwise only the
        // event's data object is wrapped.
        if (_dragDropInfo != null) {
            _dragSourceDataInfo = _dragDropInfo.DragSourceDataInfo;
        }
        else {
            // drag-over handling of external drags
            _dragSourceDataInfo = new DragSourceDataInfo(null, e.Data);
        }

        // Clear the list every time a new dragover starts
        DragOverElements = new List<DragOverElementInfo>();

        // Starting at the original source, the predicate always returns false, so every drag-over
        // target up to the root is collected, nearest first, which is also the order OnDragEnter
        // is raised in below.
        FindNextDragOverTargetElement(e.OriginalSource as UIElement, (currentElement) => {

            // Get and initialize various handlers if not yet done.

            IDragOverHandler dragOverTargetHandler = DragDrop.GetDragOverHandler(currentElement) as IDragOverHandler;

            // Setting handlers on the element is optional. Set default handler if not set

            if (dragOverTargetHandler == null) {

                // Elements with neither an attached nor a default handler get no list entry and no
                // callbacks, but still have IsDragOver set.
                Diagnostics.LogInfo("DragOverHandler is not set on this element (" + currentElement + ")");

                // drag-over handling of external
                dragOverTargetHandler = DefaultDragOverTargetHandlerFactory.Create(currentElement);

                if (dragOverTargetHandler == null) {
                    Diagnostics.LogError("Default DragOverHandler for this element is not available");
                }
            }

            if (dragOverTargetHandler != null) {
                // get the DragOverDelay set on the element
                double delay = DragDrop.GetDragOverDelay(currentElement);

                // Add element info to the list of dragOver elements
                DragOverElements.Add(new DragOverElementInfo {
                    Element = currentElement,
                    Handler = dragOverTargetHandler,
                    Delay = delay
                });
            }

            // Set IsDragOver flag on the element
            // In wpf it is done as false at start which is probably useless
            // Here we set it as true
            DragDrop.SetIsDragOver(currentElement, true);

            return false;

        }, checkStartElement: true);

        // Call the Drag-Over events Target's DropTarget-Drag-Enter event handler
       foreach(var dragOverInfo in DragOverElements) {
            // Only elements that got a handler are listed; a fresh DragOverInfo is built per call.
            dragOverInfo.Handler.OnDragEnter(new DragOverInfo(_dragSourceDataInfo, dragOverInfo.Element));
        }
    }

    // Executes on the 'PreviewDragOver' event of the DragOverTarget (immediately before DragOver)
    public static void DragOverTarget_PreviewDragOver(object sender, DragEventArgs e) {
        // Call the Drag-Over events Target's DropTarget-Drag-Over event handler
        // but only on those elements that have registered handlers, i.e., who was registered in DragEnter
        foreach (var dragOverInfo in DragOverElements) {
            // call the DragOver handler of the elements
            dragOverInfo.Handler.OnDragOver(new DragOverInfo(_dragSourceDataInfo, dragOverInfo.Element));

            // Look for any elements to which DelayElapsed was not signaled (and not yet handled)
            // and whose duration of the DragOver event is more than their set delay
            if (dragOverInfo.IsDelayElapsed && !dragOverInfo.IsHandled) {
                // For a given element OnDragOver is always raised before OnDelayElapsed in the
                // same pass.
                Diagnostics.LogInfo("Drag over delay elapsed on element: " + dragOverInfo.Element);

                // set IsHandled flag so that delay elapsed handler gets called only once
                dragOverInfo.IsHandled = true;

                // Call the delay elapsed handler of this element
                dragOverInfo.Handler.OnDelayElapsed(new DragOverInfo(_dragSourceDataInfo, dragOverInfo.Element));
            }

        }

        // Turn off existing cursors if any (?what?)
        e.Effects = DragDropEffects.None;

        // Message to WPF base implementation that it doesn't need to anything
        e.Handled = true;
    }

    // Executes on the PreviewDragLeave event of the DragOverTarget
    public static void DragOverTarget_PreviewDragLeave(object sender, DragEventArgs e) {
        // Walks up again and resolves handlers as on enter; only elements whose handler resolves
        // and that have a list entry get OnDragLeave and are removed.
        FindNextDragOverTargetElement(e.OriginalSource as UIElement, (currentElement) => {

            // Get the customized handler of the element
            var dragOverTargetHandler = DragDrop.GetDragOverHandler(currentElement) as IDragOverHandler;

            // Setting handlers on the element is optional. Set default if not set

            if (dragOverTargetHandler == null) {
                Diagnostics.LogInfo("DragOverHandler is not set on this element (" + currentElement + ")");

                // drag-over handling of external
                dragOverTargetHandler = DefaultDragOverTargetHandlerFactory.Create(currentElement);

                if (dragOverTargetHandler == null) {
                    Diagnostics.LogError("Default DragOverHandler for this element is not available");
                }
            }

            if (dragOverTargetHandler != null) {
                // Find the element and its dragOverInfo in the list of DragOverElements
                var dragOverInfo = DragOverElements.FirstOrDefault(i => i.Element == currentElement);


                if (dragOverInfo != null) {
                    // Call the 'DragOverTarget--DropTarget--DragLeave' event handler
                    dragOverInfo.Handler.OnDragLeave(new DragOverInfo(_dragSourceDataInfo, dragOverInfo.Element));

                    // Remove this element from the list of dragOver elements
                    DragOverElements.Remove(dragOverInfo);

                    // If the original event element is the same as this element
                    // then stop anymore processing and return (?why?)
                    if (dragOverInfo.Element == sender) {
                        // Stopping here ends the walk at the element that raised the event, after
                        // clearing its IsDragOver flag; ancestors keep their entries.
                        DragDrop.SetIsDragOver(currentElement, false);
                        return true;
                    }
                }
            }

            // Set IsDragOver flag on the element

            DragDrop.SetIsDragOver(currentElement, false);

            // Visit the ancestor to check if it can also receive this drag-over event.

            return false;
        },
        checkStartElement: true);
    }

    // Executes on the PreviewDrop event of the DragOverTarget
    public static void DragOverTarget_PreviewDragDrop(object sender, DragEventArgs e) {

        // First, we do the same thing as for DragLeave except donot stop it

        DragOverTarget_PreviewDragLeave(sender, e);
    }

    #endregion //Event Handlers

    #region Private Methods

    // Finds the next DragOverTarget element in visual tree

    static UIElement FindNextDragOverTargetElement(UIElement element,
      Predicate<UIElement> action, bool checkStartElement = false) {
        // Applies the action only to hit-test-visible elements whose IsDragOverTarget is true,
        // ending when the action returns true; a null start element does nothing.
        UIElement nextElement = null;

        // Start element is NULL, return NULL
        if (element == null) {
            return nextElement;
        }

        DragDropHelpers.FindNextVisualAncestor(element, (currentElement) => {
            // If the element is not visible for hit testing then don't proceed

            if (!currentElement.IsHitTestVisible) {
                // Returning false skips this element but keeps walking, so an element that is not
                // hit-test visible does not shield its ancestors.
                return false;
            }

            // Check for the IsDragOverTarget property of the element.
            if (DragDrop.GetIsDragOverTarget(currentElement) &&
              // Execute the action passed in on every ancestor control
              action(currentElement)) {
                return true;
            }

            return false;
        }, checkStartElement);

        return nextElement;
    }
    #endregion Private Methods
}
