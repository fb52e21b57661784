/*
 * Click handlers drive a status bar control named statusBar. Three of them show a fixed message at
 * info, warning or error level, and a fourth shows an info message through the animated call. The
 * rest clear the bar, or add and remove plain StatusBarItem entries in its Items collection.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace StatusBarExExample
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        void Info_Click(object sender, RoutedEventArgs e) => statusBar.ShowInfo("Saved.");

        void Warning_Click(object sender, RoutedEventArgs e) => statusBar.ShowWarning("The disk is almost full.");

        void Error_Click(object sender, RoutedEventArgs e) => statusBar.ShowError("The file could not be opened.");

        void InfoAnimate_Click(object sender, RoutedEventArgs e) => statusBar.ShowInfo_Animate("Three files copied to the backup folder.");

        void Clear_Click(object sender, RoutedEventArgs e) => statusBar.Clear();

        /// <summary>
        /// The label counts on from the items already present, so with two items in the bar the new
        /// one reads "Item 3".
        /// </summary>
        void AddItem_Click(object sender, RoutedEventArgs e) =>
            statusBar.Items.Add(new StatusBarItem { Content = "Item " + (statusBar.Items.Count + 1) });

        /// <summary>
        /// The count check stops RemoveAt(-1) from throwing ArgumentOutOfRangeException when the
        /// bar has no items.
        /// </summary>
        void RemoveItem_Click(object sender, RoutedEventArgs e)
        {
            // Removing the last item brings the default item back.
            if (statusBar.Items.Count > 0)
                statusBar.Items.RemoveAt(statusBar.Items.Count - 1);
        }
    }
}
