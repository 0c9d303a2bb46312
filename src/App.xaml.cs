using System.Windows;

namespace GUI_renaming_0365users
{
    public partial class App : Application
    {
    }
}
