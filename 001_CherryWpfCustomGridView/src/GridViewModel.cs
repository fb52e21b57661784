/*
 * Holds the ordered column descriptors that GridViewBehavior turns into GridView columns.
 * Assigning a new collection to Columns raises PropertyChanged("Columns"), while SetColumns
 * refills the existing collection in place, raising a Reset and then one Add per descriptor.
 */
using System.Collections.ObjectModel;
using Cherry.Wpf.CustomGridView.Mvvm;

namespace Cherry.Wpf.CustomGridView
{
    public class GridViewModel : ObservableObject
    {
        private ObservableCollection<ColumnDescriptor> _Columns;
        public ObservableCollection<ColumnDescriptor> Columns
        {
            get { return _Columns; }
            set
            {
                // Assigning the same instance again raises no notification.
                if (value == _Columns)
                    return;
                _Columns = value;
                OnPropertyChanged("Columns");
            }
        }
        public GridViewModel()
        {
            Columns = new ObservableCollection<ColumnDescriptor>();
        }

        public void SetColumns(ObservableCollection<ColumnDescriptor> columns)
        {
            Columns.Clear();
            foreach (ColumnDescriptor newColumn in columns)
            {
                Columns.Add(newColumn);
            }
        }
    }
}
