/*
 * Keeps a WPF GridView's columns in step with a GridViewModel's ColumnDescriptor collection and
 * adds click-to-sort on the ListView's column headers. The constructor builds the columns from the
 * descriptors, subscribes to both column collections and to the model's PropertyChanged, hooks
 * header clicks, and applies any descriptor already flagged IsSorted. Adds, removes, replaces,
 * moves and resets on the descriptors are copied into the GridView, while a Move on the GridView
 * (a header dragged to a new place) is copied back into the descriptors; two flags stop each side
 * from echoing the other. Sorting keeps a single SortDescription on the ListView's items and marks
 * the sorted header with an adorner glyph. Dispose detaches the handlers and clears the columns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Cherry.Wpf.CustomGridView
{
    public class GridViewBehavior : IDisposable
    {
        private ListView _listView;
        private GridViewModel _gridViewModel;
        private GridView _gridView;
        /// <summary>
        /// Set while a GridView column move is being copied into the descriptors, so the descriptor
        /// handler ignores the Move event that copy raises instead of moving the WPF columns a
        /// second time.
        /// </summary>
        private Boolean _isInside_Columns_CollectionChanged = false;
        /// <summary>
        /// The same guard in the other direction: set while descriptor changes are being applied to
        /// the GridView columns.
        /// </summary>
        private Boolean _isInside_columnDescriptors_CollectionChanged = false;
        private Boolean _isDisposed = false;
        /// <summary>
        /// The header and descriptor that were sorted last, so the next sort can remove that glyph
        /// and clear that IsSorted flag.
        /// </summary>
        private GridViewColumnHeader _currentSortedColumnHeader;
        private ColumnDescriptor _currentSortedColumnVm;
        // The descriptor collection the handler was added to, so it is removed from that one
        // after the model replaces its Columns.
        private ObservableCollection<ColumnDescriptor> _columnDescriptors;
        public GridViewBehavior(ListView listView, GridView gridView, GridViewModel gridViewModel)
        {
            _listView = listView;
            _gridView = gridView;
            _gridViewModel = gridViewModel;

            SetColumns(_gridView, _gridViewModel.Columns);
            SetCollectionChangeHandlers(_gridView, _gridViewModel);
            _gridViewModel.PropertyChanged += new PropertyChangedEventHandler(_gridViewModel_PropertyChanged);
            // Header clicks bubble up as ButtonBase.Click routed events, so one handler on the
            // ListView receives clicks from every GridViewColumnHeader; ColumnHeader_Click filters
            // them by OriginalSource.
            _listView.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));

            // Passing false keeps the descriptor's stored SortDirection instead of flipping it.
            DoInitialSorting();

            // Before the ListView is loaded its header row is not yet in the visual tree, so
            // GetColumnHeader finds nothing and DoInitialSorting draws no glyph; this one-shot
            // Loaded handler draws it afterwards.
            if (!_listView.IsLoaded)
            {
                RoutedEventHandler onLoaded = null;
                onLoaded = (s, ev) =>
                {
                    // Unsubscribing inside the handler makes it run only once, even if the
                    // ListView is loaded again later.
                    _listView.Loaded -= onLoaded;
                    UpdateGlyphs();
                };
                _listView.Loaded += onLoaded;
            }
        }
        /// <summary>
        /// Uses the first descriptor with IsSorted set and relies on descriptor i matching GridView
        /// column i, the order that SetColumns builds.
        /// </summary>
        private void DoInitialSorting()
        {
            ColumnDescriptor columnDescriptor = _gridViewModel.Columns.Where(c => c.IsSorted).FirstOrDefault();
            if (columnDescriptor != null)
            {
                Int32 index = _gridViewModel.Columns.IndexOf(columnDescriptor);
                GridViewColumn column = _gridView.Columns[index];
                SortColumn(column, false);
            }
        }
        /// <summary>
        /// Redraws the glyph for the sorted descriptor without touching the item view's sort
        /// descriptions, so it can run after load.
        /// </summary>
        private void UpdateGlyphs()
        {
            ColumnDescriptor columnDescriptor = _gridViewModel.Columns.Where(c => c.IsSorted).FirstOrDefault();
            if(columnDescriptor != null)
            {
                Int32 index = _gridViewModel.Columns.IndexOf(columnDescriptor);
                GridViewColumn column = _gridView.Columns[index];
                Int32 index2 = _gridView.Columns.IndexOf(column);
                if (index2 == -1)
                    return;
                ColumnDescriptor vm = _gridViewModel.Columns[index2];

                ListSortDirection direction = vm.SortDirection;
                GridViewColumnHeader columnHeader = GetColumnHeader(column);
                if(columnHeader != null)
                {
                    _currentSortedColumnHeader = columnHeader;
                    // The glyph image comes from attached properties on the GridView; when it is
                    // null, SortGlyphAdorner draws a default triangle instead.
                    AddSortGlyph(columnHeader, direction, direction == ListSortDirection.Ascending ? GridViewExtension.GetSortGlyphAscending(_gridView) : GridViewExtension.GetSortGlyphDescending(_gridView));
                    GridViewExtension.SetIsColumnSorted(_currentSortedColumnHeader, true);
                }
            }
        }
        /// <summary>
        /// A whole new Columns collection needs new handlers and new columns. Unsetting must come
        /// first, because SetCollectionChangeHandlers overwrites _columnDescriptors with the new
        /// collection.
        /// </summary>
        private void _gridViewModel_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Columns")
            {
                UnSetCollectionChangeHandlers(_gridView, _gridViewModel);
                SetCollectionChangeHandlers(_gridView, _gridViewModel);
                SetColumns(_gridView, _gridViewModel.Columns);
            }
        }
        private void SetCollectionChangeHandlers(GridView gridView, GridViewModel info)
        {
            _columnDescriptors = info.Columns;
            info.Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(columnDescriptors_CollectionChanged);
            gridView.Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(Columns_CollectionChanged);
        }
        private void UnSetCollectionChangeHandlers(GridView gridView, GridViewModel info)
        {
            _columnDescriptors.CollectionChanged -= new NotifyCollectionChangedEventHandler(columnDescriptors_CollectionChanged);
            gridView.Columns.CollectionChanged -= new NotifyCollectionChangedEventHandler(Columns_CollectionChanged);
        }
        /// <summary>
        /// Only single-item moves are copied across. For example, dragging the third header to the
        /// front raises a Move with OldStartingIndex 2 and NewStartingIndex 0, and Move(2, 0) on
        /// the descriptors gives them the same order. That move raises a descriptor event, which
        /// returns at once because the flag is set.
        /// </summary>
        private void Columns_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_isInside_columnDescriptors_CollectionChanged)
                return;

            _isInside_Columns_CollectionChanged = true;

            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                if (e.NewStartingIndex != -1 && e.OldStartingIndex != -1 &&
                    e.NewItems.Count == 1)
                {
                    // Perform the move in the other list as well
                    _gridViewModel.Columns.Move(e.OldStartingIndex, e.NewStartingIndex);
                }
            }

            _isInside_Columns_CollectionChanged = false;
        }
        /// <summary>
        /// Applies each kind of descriptor change to the GridView column at the same index, keeping
        /// the two lists aligned position for position.
        /// </summary>
        private void columnDescriptors_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_isInside_Columns_CollectionChanged)
                return;

            _isInside_columnDescriptors_CollectionChanged = true;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Items added in one event go to consecutive positions from NewStartingIndex; for
                // example, two items at NewStartingIndex 3 land at 3 and 4. The offset also
                // advances for items that are not descriptors, so positions stay tied to the
                // event.
                Int32 offset = 0;
                foreach (Object newItem in e.NewItems)
                {
                    ColumnDescriptor newDescriptor = newItem as ColumnDescriptor;
                    if (newDescriptor != null)
                    {
                        // Create WPF column based on the column descriptor
                        GridViewColumn newColumn = CreateGridViewColumn(_listView, newDescriptor);

                        // Insert new column
                        _gridView.Columns.Insert(e.NewStartingIndex + offset, newColumn);
                    }

                    offset++;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Each removal shifts the later columns down, so removing at the same
                // OldStartingIndex once per item takes out a contiguous block.
                foreach (Object oldItem in e.OldItems)
                {
                    ColumnDescriptor oldDescriptor = oldItem as ColumnDescriptor;
                    if (oldDescriptor != null)
                    {
                        _gridView.Columns.RemoveAt(e.OldStartingIndex);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Handle all of this function with SetColumns 
                SetColumns(_gridView, _gridViewModel.Columns);
            }
            else if (e.Action == NotifyCollectionChangedAction.Move)
            {
                if (e.NewStartingIndex != -1 && e.OldStartingIndex != -1 &&
                    e.NewItems.Count == 1)
                {
                    // Perform the move in the other list as well
                    _gridView.Columns.Move(e.OldStartingIndex, e.NewStartingIndex);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                if (e.NewStartingIndex != -1 && e.OldStartingIndex != -1 &&
                    e.NewItems.Count == 1)
                {
                    // A column is rebuilt only when the item is replaced in place; a replace whose
                    // old and new indexes differ leaves the columns untouched.
                    if (e.NewStartingIndex == e.OldStartingIndex)
                    {
                        GridViewColumn newColumn = CreateGridViewColumn(_listView, e.NewItems[0] as ColumnDescriptor);
                        _gridView.Columns[e.NewStartingIndex] = newColumn;
                    }
                }
            }

            _isInside_columnDescriptors_CollectionChanged = false;
        }
        /// <summary>
        /// Rebuilds the columns from scratch, so GridView column i always comes from descriptor i,
        /// the index mapping that SortColumn and DoInitialSorting depend on.
        /// </summary>
        private void SetColumns(GridView gridView, ObservableCollection<ColumnDescriptor> columnDescriptors)
        {
            gridView.Columns.Clear();

            GridViewColumn gridViewColumn;

            foreach (ColumnDescriptor descriptor in columnDescriptors)
            {
                // Create new WPF GridViewColumn based on descriptor settings
                gridViewColumn = CreateGridViewColumn(_listView, descriptor);

                // Add column
                gridView.Columns.Add(gridViewColumn);
            }
        }
        /// <summary>
        /// Builds one column whose header, width and templates are bound to the descriptor, so
        /// later changes to the descriptor show up in the column without rebuilding it.
        /// </summary>
        private GridViewColumn CreateGridViewColumn(ListView parentListView, ColumnDescriptor columnDescriptor)
        {
            GridViewColumn gridViewColumn = new GridViewColumn();
            // The cell shows the DisplayMember path formatted with DisplayMemberFormat; this
            // binding is removed below when a CellTemplate is given, because GridViewColumn
            // ignores CellTemplate while DisplayMemberBinding is set.
            gridViewColumn.DisplayMemberBinding = new Binding(columnDescriptor.DisplayMember) { StringFormat = columnDescriptor.DisplayMemberFormat };

            // The width is either bound two-way to the descriptor's Width, so a user resizing the
            // column writes back to it, or bound one-way to follow the ListView's ActualWidth.
            if (!columnDescriptor.BindWidthToListViewActualWidth) 
                SetMyBinding(columnDescriptor, "Width", gridViewColumn, GridViewColumn.WidthProperty);
            else
            {
                Binding myBinding = new Binding();
                myBinding.Path = new PropertyPath("ActualWidth");
                myBinding.Mode = BindingMode.OneWay;
                myBinding.Source = _listView;
                BindingOperations.SetBinding(gridViewColumn, GridViewColumn.WidthProperty, myBinding);
            }
            SetMyBinding(columnDescriptor, "Header", gridViewColumn, GridViewColumn.HeaderProperty);

            // A string template is treated as a resource key and looked up from the ListView; any
            // other value, including null, is bound through the descriptor's HeaderTemplate
            // property.
            if (columnDescriptor.HeaderTemplate is string)
                SetBindingFromResource(columnDescriptor.HeaderTemplate as string, gridViewColumn, GridViewColumn.HeaderTemplateProperty, parentListView);
            else
                SetMyBinding(columnDescriptor, "HeaderTemplate", gridViewColumn, GridViewColumn.HeaderTemplateProperty);

            if (columnDescriptor.CellTemplate != null)
            {
                gridViewColumn.DisplayMemberBinding = null;

                if (columnDescriptor.CellTemplate is string)
                    SetBindingFromResource(columnDescriptor.CellTemplate as string, gridViewColumn, GridViewColumn.CellTemplateProperty, parentListView);
                else
                    SetMyBinding(columnDescriptor, "CellTemplate", gridViewColumn, GridViewColumn.CellTemplateProperty);
            }

            return gridViewColumn;
        }
        /// <summary>
        /// A two-way binding from the column property to sourcePath on source, so changes made on
        /// either side are carried to the other.
        /// </summary>
        private static void SetMyBinding(Object source, String sourcePath, GridViewColumn targetColumn, DependencyProperty property, ListView parentListView = null, Boolean getSourcePathFromResource = false)
        {
            Binding myBinding = new Binding();
            myBinding.Path = new PropertyPath(sourcePath);
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.Source = source;
            BindingOperations.SetBinding(targetColumn, property, myBinding);
        }
        private static void SetBindingFromResource(String sourcePath, GridViewColumn targetColumn, DependencyProperty property, ListView parentListView)
        {
            // TryFindResource searches upward from the ListView and returns null when the key is
            // not found; in that case the property is left unset. The "." path binds to the
            // resource object itself.
            Object resourceItem = parentListView.TryFindResource(sourcePath);
            if (resourceItem != null)
            {
                Binding myBinding = new Binding();
                myBinding.Mode = BindingMode.TwoWay;
                myBinding.Source = resourceItem;
                myBinding.Path = new PropertyPath(".");
                BindingOperations.SetBinding(targetColumn, property, myBinding);
            }
        }
        /// <summary>
        /// The _isDisposed flag makes a second call do nothing. Removing handlers through new
        /// delegate instances works because delegates compare equal when their target and method
        /// match.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                _listView.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
                UnSetCollectionChangeHandlers(_gridView, _gridViewModel);
                _gridViewModel.PropertyChanged -= new PropertyChangedEventHandler(_gridViewModel_PropertyChanged);
                _gridView.Columns.Clear();

                _isDisposed = true;
            }
        }


        /// <summary>
        /// Sorts the items by the descriptor at the column's index. For example, clicking the
        /// header of a column already sorted Ascending switches it to Descending, while clicking an
        /// unsorted column applies its stored SortDirection unchanged.
        /// </summary>
        public void SortColumn(GridViewColumn column, Boolean reverseDirectionForSorted = true)
        {
            Int32 index = _gridView.Columns.IndexOf(column);
            if (index == -1)
                return;

            ColumnDescriptor vm = _gridViewModel.Columns[index];
            // ListView.Items implements ICollectionView, and the SortDescription added below sorts
            // it by the descriptor's DisplayMember property path on each item.
            ICollectionView dataView = _listView.Items;
            ListSortDirection direction = vm.SortDirection;
            if (vm.IsSorted && reverseDirectionForSorted)
                direction = ((direction == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending);

            // Cleared so that only the clicked column's SortDescription is active.
            dataView.SortDescriptions.Clear();

            // Remove old glyph
            if(_currentSortedColumnHeader != null)
            {
                RemoveSortGlyph(_currentSortedColumnHeader);
                GridViewExtension.SetIsColumnSorted(_currentSortedColumnHeader, false); //DependencyProperty for IsColumnSorted
            }

            // If the same descriptor is clicked again, it is set false here and back to true
            // below.
            if (_currentSortedColumnVm != null)
                _currentSortedColumnVm.IsSorted = false;

            dataView.SortDescriptions.Add(new SortDescription(vm.DisplayMember, direction));

            // Update the IsSorted, SortDirection properties of the column descriptors
            vm.SortDirection = direction;
            vm.IsSorted = true;
            _currentSortedColumnVm = vm;

            GridViewColumnHeader columnHeader = GetColumnHeader(column);
            if (columnHeader != null)
            {
                _currentSortedColumnHeader = columnHeader;
                AddSortGlyph(columnHeader, direction, direction == ListSortDirection.Ascending ? GridViewExtension.GetSortGlyphAscending(_gridView) : GridViewExtension.GetSortGlyphDescending(_gridView));
                GridViewExtension.SetIsColumnSorted(_currentSortedColumnHeader, true); //DependencyProperty for IsColumnSorted
            }
        }
        /// <summary>
        /// Header controls are visual children of the GridViewHeaderRowPresenter in the ListView's
        /// template and are matched to the column by reference. Returns null while that presenter
        /// or header does not exist yet.
        /// </summary>
        private GridViewColumnHeader GetColumnHeader(GridViewColumn column)
        {
            GridViewHeaderRowPresenter headerRowPresenter = GetDescendantByType(_listView, typeof(GridViewHeaderRowPresenter)) as GridViewHeaderRowPresenter;
            if (headerRowPresenter != null)
            {
                for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(headerRowPresenter); i++)
                {
                    GridViewColumnHeader columnHeader = VisualTreeHelper.GetChild(headerRowPresenter, i) as GridViewColumnHeader;
                    if (columnHeader != null && columnHeader.Column == column)
                    {
                        return columnHeader;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Checking OriginalSource skips clicks from other buttons inside the ListView and from
        /// headers that have no Column.
        /// </summary>
        private void ColumnHeader_Click(Object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader clickedHeader = e.OriginalSource as GridViewColumnHeader;
            if (clickedHeader != null)
            {
                if (clickedHeader.Column != null)
                {
                    SortColumn(clickedHeader.Column);
                }
            }
        }

        /// <summary>
        /// A depth-first search that returns the first element whose runtime type is exactly type,
        /// so subclasses do not match. ApplyTemplate makes templated controls create their children
        /// so the search can reach them.
        /// </summary>
        public static Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
            Visual foundElement = null;
            if (element is FrameworkElement)
                (element as FrameworkElement).ApplyTemplate();
            for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                    break;
            }
            return foundElement;
        }

        /// <summary>
        /// An adorner that draws the sort glyph on a header: the supplied image at the right edge,
        /// or a small triangle when there is none.
        /// </summary>
        private class SortGlyphAdorner : Adorner
        {
            private GridViewColumnHeader _columnHeader;
            private ListSortDirection _direction;
            private ImageSource _sortGlyph;
            /// <summary>
            /// A depth-first search that returns the first descendant that is a childItem,
            /// including subclasses, or null when there is none.
            /// </summary>
            public static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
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
            public SortGlyphAdorner(GridViewColumnHeader columnHeader, ListSortDirection direction, ImageSource sortGlyph)
                : base(columnHeader)
            {
                _columnHeader = columnHeader;
                _direction = direction;
                _sortGlyph = sortGlyph;
            }
            /// <summary>
            /// For a 100-wide header: x1=50, x2=55, x3=52.5. Descending gives the points (50,2),
            /// (55,2) and (52.5,4.5), a triangle pointing down; Ascending swaps the y values so it
            /// points up. The closed figure returns to its start point.
            /// </summary>
            private Geometry GetDefaultGlyph()
            {
                double x1 = _columnHeader.ActualWidth / 2;
                double x2 = x1 + 5;
                double x3 = x1 + 2.5;

                double y1 = 2;
                double y2 = y1 + 2.5;

                if (_direction == ListSortDirection.Ascending)
                {
                    double tmp = y1;
                    y1 = y2;
                    y2 = tmp;
                }

                PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
                pathSegmentCollection.Add(new LineSegment(new Point(x2, y1), true));
                pathSegmentCollection.Add(new LineSegment(new Point(x3, y2), true));

                PathFigure pathFigure = new PathFigure(new Point(x1, y1), pathSegmentCollection, true);

                PathGeometry pathGeometry = new PathGeometry(
                  new PathFigureCollection() { pathFigure });

                return pathGeometry;
            }
            protected override void OnRender(DrawingContext drawingContext)
            {
                base.OnRender(drawingContext);
                if (_sortGlyph != null)
                {
                    // A 10×10 image placed 3 px in from the right edge and centred vertically; a
                    // 100×24 header gives Rect(87, 7, 10, 10).
                    double x = _columnHeader.ActualWidth - 13;
                    double y = _columnHeader.ActualHeight / 2 - 5;
                    Rect rect = new Rect(x, y, 10, 10);
                    drawingContext.DrawImage(_sortGlyph, rect);
                }
                else // use a a triangle as the glyph
                {
                    drawingContext.DrawGeometry(Brushes.LightGray,
                     new Pen(Brushes.Gray, 1.0), GetDefaultGlyph());
                }
            }
        }

        /// <summary>
        /// Removing first ensures a header never carries two glyphs, since repeated sorts on the
        /// same header add a new adorner each time.
        /// </summary>
        private static void AddSortGlyph(GridViewColumnHeader columnHeader,
          ListSortDirection direction, ImageSource sortGlyph)
        {
            RemoveSortGlyph(columnHeader);
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(columnHeader);
            adornerLayer.Add(new SortGlyphAdorner(columnHeader, direction, sortGlyph));
        }

        /// <summary>
        /// Removes only SortGlyphAdorner instances, leaving any other adorners on the header in
        /// place.
        /// </summary>
        private static void RemoveSortGlyph(GridViewColumnHeader columnHeader)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(columnHeader);
            if (adornerLayer != null)
            {
                Adorner[] adorners = adornerLayer.GetAdorners(columnHeader);
                if (adorners != null)
                {
                    foreach (Adorner adorner in adorners)
                    {
                        if (adorner is SortGlyphAdorner)
                            adornerLayer.Remove(adorner);
                    }
                }
            }
        }
    }
}
