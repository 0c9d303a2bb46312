using System.Windows;
using System.Windows.Controls;

namespace GUI_renaming_0365users
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Loads the controls declared in MainWindow.xaml; named fields stay null until then.
            InitializeComponent();
        }
    }
}
