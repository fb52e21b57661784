using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GarraTix.Windows.DragDrop;

namespace DragDropExample
{
    /// <summary>
    /// Inserts dropped text into the ListBox's items where the insertion marker stands.
    /// </summary>
    public class ListDropHandler : IDropTargetHandler
    {
        public void OnDragEnter(IDropTargetDataInfo info)
        {
            OnDragOver(info);
        }

        public void OnDragLeave(IDropTargetDataInfo info)
        {
        }

        public void OnDragOver(IDropTargetDataInfo info)
        {
            info.Effects = info.SourceData.Data is string ? DragDropEffects.Copy : DragDropEffects.None;
        }

        public void OnDrop(IOnDropInfo info)
        {
            string text = info.SourceData.Data as string;
            if (text == null)
                return;

            var items = (ObservableCollection<string>)((ListBox)info.DropTargetElement).ItemsSource;
            // Without an item under the pointer there is no insertion info: the text goes last.
            int index = info.InsertionInfo != null ? info.InsertionInfo.DropItemIndex : -1;
            if (index < 0 || index > items.Count)
                index = items.Count;
            items.Insert(index, text);
            info.Effects = DragDropEffects.Copy;
        }
    }

    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            list.ItemsSource = new ObservableCollection<string> { "one", "two", "three" };
        }
    }
}
