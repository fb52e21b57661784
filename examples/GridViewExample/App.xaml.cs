using System.Windows;

namespace GridViewExample
{
    public partial class App : Application
    {
    }
}
