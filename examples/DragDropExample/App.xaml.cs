using System.Windows;

namespace DragDropExample
{
    public partial class App : Application
    {
    }
}
