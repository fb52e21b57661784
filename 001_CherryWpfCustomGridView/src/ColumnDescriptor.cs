/*
 * Holds the settings of one grid column (bound member and its format, width, header, templates and
 * sort state) as an observable object. Every setter but one skips a value equal to the current one
 * and otherwise raises PropertyChanged with the property's name, which ObservableObject checks
 * against the real properties in debug builds.
 */
using System.Windows;
using System.Windows.Controls;
using Cherry.Wpf.CustomGridView.Mvvm;
using System.ComponentModel;

namespace Cherry.Wpf.CustomGridView
{
	public class ColumnDescriptor : ObservableObject
	{
		private string _DisplayMember;
		public string DisplayMember
		{
			get { return _DisplayMember; }
			set
			{
				if (value == this._DisplayMember)
					return;

				this._DisplayMember = value;

				this.OnPropertyChanged("DisplayMember");
			}
		}

		private string _DisplayMemberFormat;
		public string DisplayMemberFormat
		{
			get
			{
				return this._DisplayMemberFormat;
			}
			set
			{
				if (value == this._DisplayMemberFormat)
					return;

				this._DisplayMemberFormat = value;

				this.OnPropertyChanged("DisplayMemberFormat");
			}
		}

		private double _Width;
		public double Width
		{
			get { return _Width; }
			set
			{
				// NaN never equals itself, so assigning double.NaN again raises a change every
				// time.
				if (value == this._Width)
					return;

				this._Width = value;

				this.OnPropertyChanged("Width");
			}
		}

		private bool bindWidthToListViewActualWidth;
		/// <summary>
		/// Unlike the other setters, this one has no equality check and raises no PropertyChanged,
		/// so listeners see a new value only when they read it again.
		/// </summary>
		public bool BindWidthToListViewActualWidth
		{
			get { return this.bindWidthToListViewActualWidth; }
			set { this.bindWidthToListViewActualWidth = value; }
		}

		private object _Header;
		public object Header
		{
			get { return _Header; }
			set
			{
				// Header is typed object, so == compares references: a second string instance with
				// the same text counts as a change and raises the event.
				if (value == this._Header)
					return;

				this._Header = value;

				this.OnPropertyChanged("Header");
			}
		}

		private object _HeaderTemplate;
		public object HeaderTemplate
		{
			get { return this._HeaderTemplate; }
			set
			{
				if (value == this._HeaderTemplate)
					return;

				this._HeaderTemplate = value;

				this.OnPropertyChanged("HeaderTemplate");
			}
		}

		private object _CellTemplate;
		public object CellTemplate
		{
			get { return _CellTemplate; }
			set
			{
				if (value == this._CellTemplate)
					return;

				this._CellTemplate = value;

				this.OnPropertyChanged("CellTemplate");
			}
		}

		private bool _IsSorted;
		public bool IsSorted
		{
			get { return _IsSorted; }
			set
			{
				if (value == this._IsSorted)
					return;

				this._IsSorted = value;

				this.OnPropertyChanged("IsSorted");
			}
		}

		private ListSortDirection _SortDirection;
		public ListSortDirection SortDirection
		{
			get { return _SortDirection; }
			set
			{
				if (value == this._SortDirection)
					return;

				this._SortDirection = value;

				this.OnPropertyChanged("SortDirection");
			}
		}
	}
}
