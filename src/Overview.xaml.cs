/*
 * Hosts the Overview page inside MainWindow; each grid load reloads saved data for this page type
 * and updates version display.
 */
using System.Windows;
using System.Windows.Controls;
using CynoTo.Containers;

namespace CynoTo
{
    /// <summary>
    /// Interaction logic for Overview.xaml
    /// </summary>
    public partial class Overview : UserControl
    {
        private MainWindow mw;
        public Overview(MainWindow mainWindow)
        {
            InitializeComponent();
            mw = mainWindow;

        }

        private void overviewGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again whenever the control re-enters the visual tree, repeating both
            // calls.
            mw.LoadFromJsonFile("Overview-overviewGrid_Loaded", PageType.Overview);
            mw.SetVersions("Overview");
        }
    }
}
