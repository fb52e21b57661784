/*
 * Routes WPF preview drag events from elements marked as drop targets to their drop handlers. Each
 * event handler clears the shared current-target info and walks up from the element under the
 * pointer through FindNextDropTarget. Each hit-test-visible drop target with a handler gets a data
 * object to inspect, and its Effects and Handled result goes back onto the event. Drag-over also
 * works out where in an ItemsControl the items would land, lets a feedback handler adjust the drag
 * visual, and draws an insertion marker. The marker is kept in static fields until drag leave or
 * HideInsertionAdorner removes it, and key states from enter, leave and over are kept so the drop
 * handler sees the last ones before the drop.
 */
namespace GarraTix.Windows.DragDrop.Implementation
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;

    using GarraTix.Windows.DragDrop.DefaultHandlers.DropTarget;
    using GarraTix.Windows.DragDrop.Helpers;
    using GarraTix.Windows.DragDrop.Implementation.DragOver;

    using DragDrop = GarraTix.Windows.DragDrop.DragDrop;

    internal class DropTargetElementEventHandlers
    {
        static DropTargetElementEventHandlers() { }

        public DropTargetElementEventHandlers(ref DragDropInfo dragDropInfo)
        {
        }
        /// <summary>
        /// Proxy onto DragDrop's static drag state, so both the drag source side and these target
        /// handlers read and write the same object. It may be null, so every member access on it
        /// here is guarded.
        /// </summary>
        private static DragDropInfo _dragDropInfo
        {
            get { return DragDrop._dragDropInfo; }
            set { DragDrop._dragDropInfo = value; }
        }
        private static IDropTargetHandler _currentDropHandler = null;
        private static object CurrentSender;
        /// <summary>
        /// Key states from the latest enter, leave or over event; handed to the drop handler as
        /// PrevKeyStates.
        /// </summary>
        private static DragDropKeyStates _LastKeyStates { get; set; }
        /// <summary>
        /// Marker for the insertion point and the layer it sits on. Both are kept across drag-over
        /// events so each new marker replaces the old one, and HideInsertionAdorner clears them
        /// together.
        /// </summary>
        private static AdornerLayer _insertionAdornerLayer;
        private static InsertionAdorner _insertionAdorner;

        public struct STGMEDIUM
        {
            [MarshalAs(UnmanagedType.U4)]
            public int tymed;
            public nint data;
            [MarshalAs(UnmanagedType.IUnknown)]
            public object pUnkForRelease;
        }

        [StructLayout(LayoutKind.Sequential)]
        public sealed class POINTL
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public sealed class SIZEL
        {
            public int cx;
            public int cy;
        }

        [StructLayout(LayoutKind.Sequential)]
        public sealed class FILEGROUPDESCRIPTORA
        {
            public uint cItems;
            public FILEDESCRIPTORA[] fgd;
        }

        [StructLayout(LayoutKind.Sequential)]
        public sealed class FILEDESCRIPTORA
        {
            public uint dwFlags;
            public Guid clsid;
            public SIZEL sizel;
            public POINTL pointl;
            public uint dwFileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string cFileName;
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public sealed class FILEGROUPDESCRIPTORW
        {
            public uint cItems;
            public FILEDESCRIPTORW[] fgd;
        }

        /// <summary>
        /// The Unicode char set makes cFileName marshal as a wide-character buffer, while
        /// FILEDESCRIPTORA uses the default char set.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public sealed class FILEDESCRIPTORW
        {
            public uint dwFlags;
            public Guid clsid;
            public SIZEL sizel;
            public POINTL pointl;
            public uint dwFileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string cFileName;
        }
        private static void EnumDataObjects(System.Windows.IDataObject dataObject)
        {
            var formats = dataObject.GetFormats();
            foreach (var format in formats)
            {
                if (format.Equals("FileContents")) continue;
                if (format.Equals("FileGroupDescriptorW"))
                {
                    // The data is a FILEGROUPDESCRIPTORW: the item count, then the descriptors.
                    var stream = dataObject.GetData(format) as System.IO.MemoryStream;
                    if (stream == null) break;
                    byte[] bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, bytes.Length);
                    stream.Close();
                    var descriptor = new FILEDESCRIPTORW();
                    var size = Marshal.SizeOf(descriptor);
                    if (bytes.Length < 4 + size) break;
                    var ptr = Marshal.AllocHGlobal(size);
                    Marshal.Copy(bytes, 4, ptr, size);
                    descriptor = (FILEDESCRIPTORW)Marshal.PtrToStructure(ptr, descriptor.GetType());
                    Marshal.FreeHGlobal(ptr);
                    break;
                }
            }
        }
        public static void DropTarget_PreviewDragEnter(object sender, DragEventArgs e)
        {
            EnumDataObjects(e.Data);
            // Forget any target recorded by an earlier drag-over, so no stale target survives into
            // the new element.
            if (_dragDropInfo != null) _dragDropInfo.CurrentDropTargetDataInfo = null;
            _LastKeyStates = e.KeyStates;
            DragOverTargetElementEventHandlers.DragOverTarget_PreviewDragEnter(sender, e);
            // checkStartElement: true lets the element under the pointer be a drop target itself.
            // A handler that sets Ignore makes the predicate return false; any other outcome
            // returns true, including InvokeHandler returning false.
            FindNextDropTarget(e.OriginalSource as UIElement, info =>
            {
                var dataInfo = new DropTargetDataInfo(_dragDropInfo, e, info.Element);
                if (DragDropHelpers.InvokeHandler(() => info.DropHandler.OnDragEnter(dataInfo)))
                {
                    if (dataInfo.Ignore) return false;

                    e.Effects = dataInfo.Effects;
                    e.Handled = true;
                    return true;
                }
                return true;
            }, checkStartElement: true);
            // When no handler claimed the event, it is marked handled with no effect, so dropping
            // shows as not allowed and later handlers skip the event.
            if (!e.Handled)
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
            }
        }
        public static void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            if (_dragDropInfo != null)
            {
                _dragDropInfo.CurrentDropTargetDataInfo = null;
                _dragDropInfo.IsTargetHandlingVisualFeedback = false;
            }
            _LastKeyStates = e.KeyStates;
            DragOverTargetElementEventHandlers.DragOverTarget_PreviewDragLeave(sender, e);

            FindNextDropTarget(e.OriginalSource as UIElement, info =>
            {

                var dataInfo = new DropTargetDataInfo(_dragDropInfo, e, info.Element);
                if (DragDropHelpers.InvokeHandler(() => info.DropHandler.OnDragLeave(dataInfo)))
                {
                    // IsDragOver is cleared before Ignore is checked, so even an ignoring
                    // handler's element loses its drag-over state.
                    DragDrop.SetIsDragOver(info.Element, false);

                    if (dataInfo.Ignore) return false;

                    e.Effects = dataInfo.Effects;
                    e.Handled = true;
                    return true;
                }

                return true;
            }, checkStartElement: true);

            if (!e.Handled)
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
            }

            // The marker is removed on every leave, whichever element handled it.
            HideInsertionAdorner();
        }

        public static void DropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            // Unlike enter, leave and over, drop does not update _LastKeyStates, so the value from
            // the final drag-over reaches the handler as PrevKeyStates.
            if (_dragDropInfo != null) _dragDropInfo.CurrentDropTargetDataInfo = null;
            DragOverTargetElementEventHandlers.DragOverTarget_PreviewDragDrop(sender, e);
            FindNextDropTarget(e.OriginalSource as UIElement, info =>
            {
                DragDrop.SetIsDragOver(info.Element, false);
                var dropInfo = new OnDropInfo(_dragDropInfo, e, info.Element);
                dropInfo.PrevKeyStates = _LastKeyStates;
                if (DragDropHelpers.InvokeHandler(() =>
                {
                    // Insertion data is computed from the drop position inside the lambda given to
                    // InvokeHandler, just before OnDrop runs.
                    var insertionInfo = GetInsertionData(info.Element, e);
                    dropInfo.InsertionInfo = insertionInfo;
                    info.DropHandler.OnDrop(dropInfo);
                }))
                {
                    if (dropInfo.Ignore) return false;
                    e.Effects = dropInfo.Effects;
                    e.Handled = true;
                    return true;
                }
                return true;
            }, checkStartElement: true);

            if (!e.Handled)
            {
                Console.WriteLine("No element handled Drop");
                e.Handled = true;
                e.Effects = DragDropEffects.None;
            }
        }

        public static void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {
            _LastKeyStates = e.KeyStates;
            DragOverTargetElementEventHandlers.DragOverTarget_PreviewDragOver(sender, e);
            // This clear runs after the drag-over-target call; HandleDropTargetDragOver records
            // the newly consulted target again.
            if (_dragDropInfo != null) _dragDropInfo.CurrentDropTargetDataInfo = null;
            FindNextDropTarget(e.OriginalSource as UIElement, info =>
            {
                var dataInfo = HandleDropTargetDragOver(info, e);
                // An ignoring element loses its drag-over state and the predicate returns false;
                // an accepting one is marked IsDragOver.
                if (dataInfo.Ignore)
                {
                    DragDrop.SetIsDragOver(info.Element, false);
                    return false;
                }

                DragDrop.SetIsDragOver(info.Element, true);
                return true;
            }, checkStartElement: true);

            if (!e.Handled)
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Hands FindNextVisualAncestor a test for each element from element upward. Elements that
        /// are not hit-test visible, not marked as drop targets, or without a handler give false
        /// without calling action; otherwise action decides. A null element or action does nothing,
        /// which covers an OriginalSource that is not a UIElement.
        /// </summary>
        private static void FindNextDropTarget(UIElement element, Predicate<TargetDropElementInfo> action, bool checkStartElement = false)
        {
            if (element == null || action == null) return;
            DragDropHelpers.FindNextVisualAncestor(element, currentElement =>
            {
                if (!currentElement.IsHitTestVisible)
                    return false;

                if (!DragDrop.GetIsDropTarget(currentElement))
                    return false;

                var handler = DragDrop.GetDropTargetHandler(currentElement) as IDropTargetHandler;
                // An attached handler wins. The default factory is asked only when none is
                // attached and UseDefaultDropTargetHandler is set, and a null from the factory
                // leaves the element skipped.
                if (handler == null && DragDrop.GetUseDefaultDropTargetHandler(currentElement))
                {
                    var defaultHandler = DefaultDropTargetHandlerFactory.Create(currentElement);
                    if (defaultHandler != null)
                        handler = defaultHandler;
                }
                if (handler == null)
                    return false;

                var info = new TargetDropElementInfo();
                info.Element = currentElement;
                info.DropHandler = handler;
                // The feedback handler is optional; when it is null, drag-over falls back to the
                // default visual feedback.
                info.DropFeedbackHandler = DragDrop.GetDropTargetVisualFeedbackHandler(currentElement) as IDropTargetVisualFeedbackHandler;

                return action(info);
            }, checkStartElement);
        }
        /// <summary>
        /// Asks one drop target's handler about a drag-over, copies its Effects onto the event,
        /// records it as the current target, updates the drag visual and shows the insertion
        /// marker, then returns the data info so the caller can read Ignore.
        /// </summary>
        private static IDropTargetDataInfo HandleDropTargetDragOver(TargetDropElementInfo info, DragEventArgs e)
        {
            var currentElement = info.Element;
            DropTargetDataInfo dropDataInfo = new DropTargetDataInfo(_dragDropInfo, e, currentElement);
            // Insertion data is attached before OnDragOver so the handler can use the target
            // index; it is null outside an ItemsControl.
            var insertionInfo = GetInsertionData(currentElement, e);
            dropDataInfo.InsertionInfo = insertionInfo;

            if (info.DropHandler != null)
            {
                if (DragDropHelpers.InvokeHandler(() => info.DropHandler.OnDragOver(dropDataInfo)))
                {
                    // An ignoring handler returns here, before the data is stored as current
                    // target and before feedback or the marker is touched.
                    if (dropDataInfo.Ignore)
                        return dropDataInfo;

                    e.Effects = dropDataInfo.Effects;
                    e.Handled = true;
                }
                // Stored even when InvokeHandler returns false, so the drag state names the last
                // consulted target.
                if (_dragDropInfo != null)
                    _dragDropInfo.CurrentDropTargetDataInfo = dropDataInfo;
            }

            if (_dragDropInfo != null)
            {
                // A target feedback handler edits the current visual feedback, which is then
                // written back and flagged as target-handled; without one the default visual is
                // restored.
                if (info.DropFeedbackHandler != null)
                {
                    var visualFeedback = _dragDropInfo.GetCurrentVisualFeedback();
                    info.DropFeedbackHandler.OnFeedbackRequest(dropDataInfo, visualFeedback);

                    _dragDropInfo.IsTargetHandlingVisualFeedback = true;
                    _dragDropInfo.TargetVisualFeedbackOpacity = visualFeedback.Opacity;
                    _dragDropInfo.SetVisualFeedback(visualFeedback);
                }
                else
                {
                    _dragDropInfo.IsTargetHandlingVisualFeedback = false;
                    _dragDropInfo.SetDefaultVisualFeedback();
                }

                DragVisualFeedback.Instance.UpdateWindowLocation(-8, -8);
            }
            var dropInsertionInfo = dropDataInfo.InsertionInfo;
            // The marker is drawn only for a drop that is not ignored, with insertion data that
            // asks for feedback and an effect other than None. Effects may be None because the
            // handler left it so or GetInsertionData set it.
            if (!dropDataInfo.Ignore && dropInsertionInfo != null && dropInsertionInfo.ShowFeedback && (e.Effects != DragDropEffects.None))
            {
                ShowInsertionAdorner(currentElement, dropDataInfo, e);
            }

            return dropDataInfo;
        }
        /// <summary>
        /// Draws the insertion marker at the item under the pointer, or on the last item when the
        /// pointer is over no item. A non-ItemsControl or an empty control gets no marker.
        /// </summary>
        private static void ShowInsertionAdorner(UIElement dropElement, IDropTargetDataInfo dropDataInfo, DragEventArgs e)
        {
            if (dropElement is ItemsControl)
            {
                var itemsControl = dropElement as ItemsControl;
                var itemCount = itemsControl.Items.Count;

                if (itemCount > 0)
                {
                    Point point = e.GetPosition(itemsControl);
                    UIElement itemsPresenter = itemsControl.GetVisualDescendent<ItemsPresenter>();
                    if (itemsPresenter == null)
                    {
                        itemsPresenter = itemsControl.GetVisualDescendent<ScrollContentPresenter>();
                    }

                    Point pt = e.GetPosition(itemsPresenter);
                    // A point left of or above the items presenter lies outside the items area, so
                    // the drop is refused and no marker is drawn.
                    if (pt.X < 0 || pt.Y < 0)
                    {
                        e.Effects = DragDropEffects.None;
                        return;
                    }

                    var itemContainer = itemsControl.GetItemContainerAt(e.GetPosition(itemsControl)) as FrameworkElement;

                    if (itemContainer != null)
                    {
                        var index = itemsControl.ItemContainerGenerator.IndexFromContainer(itemContainer);
                        Point pos = e.GetPosition(itemContainer);
                        // Orientation is taken from the first container and decides whether items
                        // are split into halves vertically or horizontally.
                        bool hasVerticalOrientation = (itemsControl.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement).HasVerticalOrientation();
                        bool isInFirstHalf = itemContainer.IsInFirstHalf(pos, hasVerticalOrientation);
                        var insertionInfo = new DropTargetInsertionInfo();
                        insertionInfo.DropItemIndex = index;
                        // The drop index is the item's index in its first half and one more in its
                        // second half. For example, the pointer in the second half of item 2 gives
                        // 3, and in its first half gives 2; the index-0 branch gives the same 0 or
                        // 1.
                        if (index == 0)
                        {
                            if (!isInFirstHalf)
                            {
                                insertionInfo.DropItemIndex = 1;
                            }
                        }
                        else
                        {
                            insertionInfo.DropItemIndex = index;
                            if (!isInFirstHalf)
                            {
                                insertionInfo.DropItemIndex++;
                            }
                        }
                        // The layer is looked up once from the container and reused until
                        // HideInsertionAdorner resets it.
                        if (_insertionAdornerLayer == null)
                            _insertionAdornerLayer = AdornerLayer.GetAdornerLayer(itemContainer);
                        if (_insertionAdorner == null)
                        {
                            _insertionAdorner = new InsertionAdorner(hasVerticalOrientation, isInFirstHalf,
                                itemContainer, _insertionAdornerLayer);
                        }
                        else
                        {
                            // The old marker is detached before a new one is made, so only one
                            // marker shows at a time.
                            _insertionAdorner.Detach();
                            _insertionAdorner = new InsertionAdorner(hasVerticalOrientation, isInFirstHalf,
                                itemContainer, _insertionAdornerLayer);
                            _insertionAdorner.InvalidateVisual();
                        }
                    }
                    else
                    {
                        // When no container is under the pointer, such as empty space after the
                        // items, the marker goes on the last container with isInFirstHalf false,
                        // marking the end of the list.
                        var lastContainer = itemsControl.ItemContainerGenerator.ContainerFromIndex(itemsControl.Items.Count - 1) as FrameworkElement;
                        if (lastContainer != null)
                        {
                            bool isInFirstHalf = false;
                            int index = itemCount;
                            bool hasVerticalOrientation = (itemsControl.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement).HasVerticalOrientation();
                            if (_insertionAdornerLayer == null)
                                _insertionAdornerLayer = AdornerLayer.GetAdornerLayer(lastContainer);
                            if (_insertionAdorner == null)
                            {
                                _insertionAdorner = new InsertionAdorner(hasVerticalOrientation, isInFirstHalf, lastContainer, _insertionAdornerLayer);
                            }
                            else
                            {
                                _insertionAdorner.Detach();
                                _insertionAdorner = new InsertionAdorner(hasVerticalOrientation, isInFirstHalf, lastContainer, _insertionAdornerLayer);
                                _insertionAdorner.InvalidateVisual();
                            }
                        }
                    }
                }
            }
            else
            {
                Console.WriteLine("no items control");
            }
        }

        /// <summary>
        /// Removes the marker and forgets the cached layer, so the next marker looks up the layer
        /// of whichever container it attaches to.
        /// </summary>
        public static void HideInsertionAdorner()
        {
            if (_insertionAdorner != null)
                _insertionAdorner.Detach();
            _insertionAdorner = null;
            _insertionAdornerLayer = null;
        }
        /// <summary>
        /// Uses the same pointer-to-index rule as ShowInsertionAdorner but returns it as data. It
        /// returns null for non-ItemsControls, for a pointer outside the items area (which also
        /// sets Effects to None), and when no item container is under the pointer. AdornedElement
        /// is the ItemsPresenter, or the ScrollContentPresenter when none is found.
        /// </summary>
        private static DropTargetInsertionInfo GetInsertionData(UIElement dropElement, DragEventArgs e)
        {
            if (dropElement is ItemsControl)
            {
                var itemsControl = dropElement as ItemsControl;
                UIElement itemsPresenter = itemsControl.GetVisualDescendent<ItemsPresenter>();
                if (itemsPresenter == null)
                {
                    itemsPresenter = itemsControl.GetVisualDescendent<ScrollContentPresenter>();
                }
                Point pt = e.GetPosition(itemsPresenter);
                if (pt.X < 0 || pt.Y < 0)
                {
                    e.Effects = DragDropEffects.None;
                    return null;
                }

                var itemContainer = itemsControl.GetItemContainerAt(e.GetPosition(itemsControl)) as FrameworkElement;
                if (itemContainer != null)
                {
                    var index = itemsControl.ItemContainerGenerator.IndexFromContainer(itemContainer);
                    Point pos = e.GetPosition(itemContainer);
                    bool hasVerticalOrientation = (itemsControl.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement).HasVerticalOrientation();
                    bool isInFirstHalf = itemContainer.IsInFirstHalf(pos, hasVerticalOrientation);
                    var insertionInfo = new DropTargetInsertionInfo { IsInFirstHalf = isInFirstHalf, HasVerticalOrientation = hasVerticalOrientation, ItemContainer = itemContainer, AdornedElement = itemsPresenter };
                    insertionInfo.DropItemIndex = index;
                    if (index == 0)
                    {
                        if (!isInFirstHalf)
                        {
                            insertionInfo.DropItemIndex = 1;
                        }
                    }
                    else
                    {
                        insertionInfo.DropItemIndex = index;
                        if (!isInFirstHalf)
                        {
                            insertionInfo.DropItemIndex++;
                        }
                    }
                    return insertionInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Pairs a drop target element with its resolved drop handler and its optional feedback
        /// handler for the predicate given to FindNextDropTarget.
        /// </summary>
        private class TargetDropElementInfo
        {
            public UIElement Element { get; set; }
            public IDropTargetHandler DropHandler { get; set; }
            public IDropTargetVisualFeedbackHandler DropFeedbackHandler { get; set; }
        }

    }
}
