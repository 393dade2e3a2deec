using System.IO;
using System.Windows;
using CynoTo.Containers;

namespace CynoTo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static FirstTimeSetup FirstTimeSetupRef;

        // Opens the main window once the first-time setup has saved its record, else the setup
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (File.Exists(new DisplayData().cynoToSavedData))
            {
                new MainWindow().Show();
            }
            else
            {
                new FirstTimeSetup().Show();
            }
        }
    }
}
