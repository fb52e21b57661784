using System.Windows;

namespace StatusBarExExample
{
    public partial class App : Application
    {
    }
}
