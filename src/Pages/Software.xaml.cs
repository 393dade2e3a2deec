/*
 * Provides the Software page as a WPF user control that relies on the main window passed to its
 * constructor: it opens modal edit dialogs owned by that window and asks it to reload Software
 * page data from JSON.
 */
using System.Windows;
using System.Windows.Controls;
using CynoTo.Handlers;

namespace CynoTo.Pages
{
    public partial class Software : System.Windows.Controls.UserControl
    {
        private MainWindow mw;
        public Resources.CustomControls.EditAccount editAccount;
        public MSLicense mSLicense = new MSLicense();

        public Software(MainWindow mainWindow)
        {
            mw = mainWindow;
            InitializeComponent();
        }

        #region "EVENTS"

        private void AccountInfo_EditBTN_Click(object sender, RoutedEventArgs e)
        {
            editAccount = new Resources.CustomControls.EditAccount(mw);
            editAccount.Owner = Window.GetWindow(mw);
            editAccount.DataContext = mw;

            // ShowDialog blocks until the editor closes, so the reload below sees any changes it
            // saved.
            editAccount.ShowDialog();

            mw.LoadFromJsonFile("Software-AccountInfo_EditBTN_Click", Containers.PageType.Software);
        }

        private void SoftwareLic_EditBTN_Click(object sender, RoutedEventArgs e)
        {
            Window window = new Resources.CustomControls.LegacySoftwareLicenses(mw);
            window.Owner = Window.GetWindow(mw);
            window.ShowDialog();
        }
        
        private void PopulateLicenses()
        {
            // Clearing first means repeated calls leave exactly one blank template in the panel.
            softwareLic_SP.Children.Clear();

            Resources.CustomControls.SoftwareLicenseTemplate sltemplate = new Resources.CustomControls.SoftwareLicenseTemplate();
            softwareLic_SP.Children.Add(sltemplate);
            sltemplate.LicenseName = "";
            sltemplate.BillingDate = "";
            sltemplate.IsActive = false;
        }

        private void softwareGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded event, so the data is refreshed each time the grid is loaded
            // again.
            mw.LoadFromJsonFile("Software-softwareGrid_Loaded", Containers.PageType.Software);
            mw.SetVersions("Software");
        }

        #endregion
    }
}
