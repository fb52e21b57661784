/*
 * An example window that fills the list with three Row objects and describes three columns in a
 * GridViewModel. It then attaches the model and the list to gridView through GridViewExtension's
 * setters.
 */
using System;
using System.Windows;
using Cherry.Wpf.CustomGridView;

namespace GridViewExample
{
    public class Row
    {
        public string Name { get; set; }
        public long Size { get; set; }
        public DateTime Modified { get; set; }
    }

    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            list.ItemsSource = new[]
            {
                new Row { Name = "notes.txt", Size = 1200, Modified = new DateTime(2024, 3, 1) },
                new Row { Name = "photo.jpg", Size = 845000, Modified = new DateTime(2023, 11, 20) },
                new Row { Name = "budget.xlsx", Size = 56000, Modified = new DateTime(2024, 1, 15) },
            };

            var model = new GridViewModel();
            // DisplayMember names the Row property that each column shows; only the Name column
            // starts marked as sorted.
            model.Columns.Add(new ColumnDescriptor { Header = "Name", DisplayMember = "Name", Width = 200, IsSorted = true });
            model.Columns.Add(new ColumnDescriptor { Header = "Size", DisplayMember = "Size", Width = 100 });
            // The format string shows a Modified value of 1 March 2024 as 2024-03-01.
            model.Columns.Add(new ColumnDescriptor { Header = "Modified", DisplayMember = "Modified", DisplayMemberFormat = "{0:yyyy-MM-dd}", Width = 120 });

            // The model is set first: the behaviour is built once the list arrives.
            GridViewExtension.SetGridViewModel(gridView, model);
            GridViewExtension.SetParentListView(gridView, list);
        }
    }
}
