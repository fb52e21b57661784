/*
 * Checks that GridViewModel.SetColumns leaves Columns holding exactly the given descriptors in
 * their order. A column added beforehand is dropped.
 */
using System.Collections.ObjectModel;
using Cherry.Wpf.CustomGridView;
using Xunit;

namespace Tests
{
    public class GridViewModelTests
    {
        [Fact]
        public void SetColumnsReplacesTheColumns()
        {
            var model = new GridViewModel();
            model.Columns.Add(new ColumnDescriptor { DisplayMember = "Old" });
            var first = new ColumnDescriptor { DisplayMember = "Name" };
            var second = new ColumnDescriptor { DisplayMember = "Size" };

            model.SetColumns(new ObservableCollection<ColumnDescriptor> { first, second });

            Assert.Equal(new[] { first, second }, model.Columns);
        }
    }
}
