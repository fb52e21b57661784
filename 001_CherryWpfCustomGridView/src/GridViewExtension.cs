/*
 * Gives a WPF GridView a GridViewBehavior through attached properties, and stretches list columns
 * to the list's width. The behavior is built either from one Info value carrying a ListView and a
 * GridViewModel, or from the separate ParentListView and GridViewModel properties. Every change
 * disposes the behavior stored in the GridViewBehavior attached property and stores a new one, or
 * null when a part is missing. The sort glyph and IsColumnSorted properties only store values.
 * StretchFirstColumn, set on a ListView, binds column widths to the list's ActualWidth once its
 * visual tree exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Cherry.Wpf.CustomGridView
{
	/// <summary>
	/// Bundles the list and the model so both reach a GridView in one Info assignment.
	/// OnInfoChanged reads them only once, and these properties have no change callback, so setting
	/// them later on the same instance builds no new behavior.
	/// </summary>
	public class GridViewExtensionInfo : DependencyObject
	{
		public static readonly DependencyProperty ParentListViewProperty = DependencyProperty.Register("ParentListView", typeof(ListView), typeof(GridViewExtensionInfo), new UIPropertyMetadata(null));
		public ListView ParentListView
		{
			get { return (ListView)GetValue(ParentListViewProperty); }
			set { SetValue(ParentListViewProperty, value); }
		}

		public static readonly DependencyProperty GridViewModelProperty = DependencyProperty.Register("GridViewModel", typeof(GridViewModel), typeof(GridViewExtensionInfo), new UIPropertyMetadata(null));
		public GridViewModel GridViewModel
		{
			get { return (GridViewModel)GetValue(GridViewModelProperty); }
			set { SetValue(GridViewModelProperty, value); }
		}

		public GridViewExtensionInfo()
			: base()
		{
		}

		public static readonly DependencyProperty ZaldatraProperty = DependencyProperty.Register("Zaldatra", typeof(object), typeof(GridViewExtensionInfo), new UIPropertyMetadata(null));
		public object Zaldatra
		{
			get { return GetValue(ZaldatraProperty); }
			set { SetValue(ZaldatraProperty, value); }
		}
	}

	public class GridViewExtension
	{
		public static readonly DependencyProperty InfoProperty = DependencyProperty.RegisterAttached("Info", typeof(GridViewExtensionInfo), typeof(GridViewExtension), new UIPropertyMetadata(null, OnInfoChanged));
		public static GridViewExtensionInfo GetInfo(DependencyObject obj)
		{
			return (GridViewExtensionInfo)obj.GetValue(InfoProperty);
		}

		public static void SetInfo(DependencyObject obj, GridViewExtensionInfo value)
		{
			obj.SetValue(InfoProperty, value);
		}

		/// <summary>
		/// Acts only on GridView targets; on any other object the value is stored and nothing else
		/// happens.
		/// </summary>
		private static void OnInfoChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (sender is GridView)
			{
				GridView myGridView = sender as GridView;

				GridViewExtensionInfo newInfo = e.NewValue as GridViewExtensionInfo;

				// The behavior stored before is disposed, and the new one goes into
				// GridViewBehaviorProperty in its place; a cleared info leaves none.
				GridViewBehavior gridViewBehavior = GetGridViewBehavior(myGridView);

				if (gridViewBehavior != null)
					gridViewBehavior.Dispose();

				if (newInfo != null)
				{
					// Info and the separate properties share one behavior slot, so setting Info
					// replaces a behavior built from ParentListView and GridViewModel, and the
					// other way round.
					GridViewBehavior behavior = new GridViewBehavior(newInfo.ParentListView,  myGridView, newInfo.GridViewModel);

					SetGridViewBehavior(sender, behavior);
				}
				else
				{
					SetGridViewBehavior(sender, null);
				}
			}
		}

		public static readonly DependencyProperty GridViewBehaviorProperty = DependencyProperty.RegisterAttached("GridViewBehavior", typeof(GridViewBehavior), typeof(GridViewExtension), new UIPropertyMetadata(null));
		public static GridViewBehavior GetGridViewBehavior(DependencyObject obj)
		{
			return (GridViewBehavior)obj.GetValue(GridViewBehaviorProperty);
		}

		/// <summary>
		/// Only this class and types deriving from it can set the behavior; other code can read it
		/// through GetGridViewBehavior.
		/// </summary>
		protected static void SetGridViewBehavior(DependencyObject obj, GridViewBehavior value)
		{
			obj.SetValue(GridViewBehaviorProperty, value);
		}

		public static readonly DependencyProperty GridViewModelProperty = DependencyProperty.RegisterAttached("GridViewModel", typeof(GridViewModel), typeof(GridViewExtension), new UIPropertyMetadata(null, OnGridViewModelChanged));
		public static GridViewModel GetGridViewModel(DependencyObject obj)
		{
			return (GridViewModel)obj.GetValue(GridViewModelProperty);
		}

		public static void SetGridViewModel(DependencyObject obj, GridViewModel value)
		{
			obj.SetValue(GridViewModelProperty, value);
		}

		private static void OnGridViewModelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (sender is GridView)
			{
				GridView myGridView = sender as GridView;

				GridViewModel newGridViewModel = e.NewValue as GridViewModel;

				GridViewBehavior gridViewBehavior = GetGridViewBehavior(myGridView);

				if (gridViewBehavior != null)
					gridViewBehavior.Dispose();

				// If the model comes first, this lookup returns null and no behavior is built
				// until ParentListView is set.
				ListView myListView = GetParentListView(sender);

				// Clearing the model to null also ends here: the old behavior is disposed and the
				// slot is set to null.
				if (myListView != null && newGridViewModel != null)
				{
					GridViewBehavior behavior = new GridViewBehavior(myListView, myGridView, newGridViewModel);

					SetGridViewBehavior(sender, behavior);
				}
				else
				{
					SetGridViewBehavior(sender, null);
				}
			}
		}

		public static readonly DependencyProperty ParentListViewProperty = DependencyProperty.RegisterAttached("ParentListView", typeof(ListView), typeof(GridViewExtension), new UIPropertyMetadata(null, OnParentListViewChanged));
		public static ListView GetParentListView(DependencyObject obj)
		{
			return (ListView)obj.GetValue(ParentListViewProperty);
		}

		public static void SetParentListView(DependencyObject obj, ListView value)
		{
			obj.SetValue(ParentListViewProperty, value);
		}

		/// <summary>
		/// Each list change rebuilds the behavior, as a model change does, so the list and the
		/// model can be set in either order.
		/// </summary>
		private static void OnParentListViewChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (sender is GridView)
			{
				GridView myGridView = sender as GridView;

				ListView newListView = e.NewValue as ListView;

				GridViewBehavior gridViewBehavior = GetGridViewBehavior(myGridView);

				if (gridViewBehavior != null)
					gridViewBehavior.Dispose();

				GridViewModel myGridViewModel = GetGridViewModel(sender);

				// The model comes only from the attached GridViewModel property, not from an Info
				// value. A GridView set up through Info that is then given a ParentListView loses
				// its behavior unless GridViewModel is also set.
				if (newListView != null && myGridViewModel != null)
				{
					GridViewBehavior behavior = new GridViewBehavior(newListView, myGridView, myGridViewModel);

					SetGridViewBehavior(sender, behavior);
				}
				else
				{
					SetGridViewBehavior(sender, null);
				}
			}
		}

		/// <summary>
		/// Stored for other code to read; nothing in this class reacts when a glyph or the sorted
		/// flag changes.
		/// </summary>
		public static readonly DependencyProperty SortGlyphAscendingProperty = DependencyProperty.RegisterAttached("SortGlyphAscending", typeof(ImageSource), typeof(GridViewExtension), new UIPropertyMetadata(null));
		public static ImageSource GetSortGlyphAscending(DependencyObject obj)
		{
			return (ImageSource)obj.GetValue(SortGlyphAscendingProperty);
		}

		public static void SetSortGlyphAscending(DependencyObject obj, ImageSource value)
		{
			obj.SetValue(SortGlyphAscendingProperty, value);
		}

		public static readonly DependencyProperty SortGlyphDescendingProperty = DependencyProperty.RegisterAttached("SortGlyphDescending", typeof(ImageSource), typeof(GridViewExtension), new UIPropertyMetadata(null));
		public static ImageSource GetSortGlyphDescending(DependencyObject obj)
		{
			return (ImageSource)obj.GetValue(SortGlyphDescendingProperty);
		}

		public static void SetSortGlyphDescending(DependencyObject obj, ImageSource value)
		{
			obj.SetValue(SortGlyphDescendingProperty, value);
		}

		public static readonly DependencyProperty IsColumnSortedProperty = DependencyProperty.RegisterAttached("IsColumnSorted", typeof(bool), typeof(GridViewExtension), new UIPropertyMetadata(false));
		public static bool GetIsColumnSorted(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsColumnSortedProperty);
		}

		public static void SetIsColumnSorted(DependencyObject obj, bool value)
		{
			obj.SetValue(IsColumnSortedProperty, value);
		}

		/// <summary>
		/// The default is false, and the callback runs only when the value actually changes, so
		/// setting false on a fresh list does nothing.
		/// </summary>
		public static readonly DependencyProperty StretchFirstColumnProperty = DependencyProperty.RegisterAttached("StretchFirstColumn", typeof(bool), typeof(GridViewExtension), new UIPropertyMetadata(false, OnStretchFirstColumnChanged));
		public static bool GetStretchFirstColumn(DependencyObject obj)
		{
			return (bool)obj.GetValue(StretchFirstColumnProperty);
		}

		public static void SetStretchFirstColumn(DependencyObject obj, bool value)
		{
			obj.SetValue(StretchFirstColumnProperty, value);
		}

		private static void OnStretchFirstColumnChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (sender is ListView)
			{
				bool newValue = (bool)e.NewValue;

				ListView listView = (ListView)sender;

				if (listView != null)
				{
					// Before Loaded the header presenter may not exist in the visual tree yet, so
					// the work waits for Loaded; the handler removes itself and runs once.
					if (!listView.IsLoaded)
					{
						RoutedEventHandler loadedHandler = null;
						// newValue is captured per call: setting true and then false before load
						// queues two handlers that run in that order, so the last value wins.
						loadedHandler = delegate(object s, RoutedEventArgs e1)
						{
							listView.Loaded -= loadedHandler;
							SetWidthBinding(newValue, listView);
						};
						listView.Loaded += loadedHandler;
					}
					else
					{
						SetWidthBinding(newValue, listView);
					}
				}
			}
		}

		private static void SetWidthBinding(bool newValue, ListView listView)
		{
			// When no presenter is found, the method does nothing.
			GridViewHeaderRowPresenter gridViewHeaderRowPresenter = GridViewBehavior.GetDescendantByType(listView, typeof(GridViewHeaderRowPresenter)) as GridViewHeaderRowPresenter;

			if (gridViewHeaderRowPresenter != null)
			{
				// Only the presenter's direct visual children are scanned. Every header with the
				// Normal role, which leaves out the padding and floating headers, has its column
				// handled, so every column is affected and not just the first.
				for (int i = 0; i < VisualTreeHelper.GetChildrenCount(gridViewHeaderRowPresenter); i++)
				{
					GridViewColumnHeader child = VisualTreeHelper.GetChild(gridViewHeaderRowPresenter, i) as GridViewColumnHeader;

					if (child != null && child.Role == GridViewColumnHeaderRole.Normal)
					{
						GridViewColumn gridViewColumn = child.Column;

						if (gridViewColumn != null)
						{
							// Clearing first means that with false the column keeps no width
							// binding and its Width falls back to the default of auto sizing.
							BindingOperations.ClearBinding(gridViewColumn, GridViewColumn.WidthProperty);

							if (newValue)
							{
								Binding binding = new Binding();

								// The binding is OneWay from the list's ActualWidth: a list 400
								// wide makes each bound column 400 wide, and the columns follow
								// when the list resizes.
								binding.Path = new PropertyPath("ActualWidth");

								binding.Mode = BindingMode.OneWay;

								binding.Source = listView;

								BindingOperations.SetBinding(gridViewColumn, GridViewColumn.WidthProperty, binding);
							}
						}
					}
				}
			}
		}
	}
}
