/*
 * Lets a technician enter three legacy license strings and open the 1.5 or 1.6 license manager
 * program. Submit logs which of the system, permanent and temporary licenses were given, passes
 * all three to the main window's legacy file helper, and closes. Both manager buttons share one
 * handler that tells them apart by control name.
 */
using MahApps.Metro.Controls;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CynoTo.Resources.CustomControls
{
    /// <summary>
    /// This window is for setting software licenses on legacy km simulators. Legacy being 1.5 and 1.6 software versions.
    /// </summary>
    public partial class LegacySoftwareLicenses : MetroWindow
    {
        /// <summary>
        /// Owner window providing logging and the legacy file helper.
        /// </summary>
        private MainWindow mw;

        public LegacySoftwareLicenses(MainWindow mainWindow)
        {
            mw = mainWindow;
            InitializeComponent();
            AllowsTransparency = true;
        }

        private void close_Btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button b = (Button)sender;
            string e6LicPathOnePointFive = @"C:\TORBENIA\E6\E6LicMger.exe";
            string e6LicPathOnePointSix = @"C:\TORBENIA\E6_1.6\E6LicMger.exe";
            // Any button other than onePointSix_Btn falls through to the 1.5 path, so renaming
            // that button in XAML would send both buttons to 1.5.
            if (b.Name == "onePointSix_Btn")
            {
                if (File.Exists(e6LicPathOnePointSix))
                {
                    ProcessStartInfo pInfo = new ProcessStartInfo(e6LicPathOnePointSix);
                    // The working directory is the executable's own folder, so relative paths the
                    // manager uses resolve against that folder.
                    pInfo.WorkingDirectory = Path.GetDirectoryName(e6LicPathOnePointSix);
                    Process p = new Process();
                    p.StartInfo = pInfo;
                    // Start returns without waiting; this window stays open while the manager
                    // runs.
                    p.Start();
                }
                else
                {
                    MessageBox.Show("Executable not found on this machine", "E6 1.6 License Manager", MessageBoxButton.OK);
                }
            }
            else
            {
                if (File.Exists(e6LicPathOnePointFive))
                {
                    ProcessStartInfo pInfo = new ProcessStartInfo(e6LicPathOnePointFive);
                    pInfo.WorkingDirectory = Path.GetDirectoryName(e6LicPathOnePointFive);
                    Process p = new Process();
                    p.StartInfo = pInfo;
                    p.Start();
                }
                else
                {
                    MessageBox.Show("Executable not found on this machine", "E6 1.5 License Manager", MessageBoxButton.OK);
                }
            }
        }

        // This method updates the licenses from the licenses entered in this window
        private void UpdateLicenses()
        {
            string systemLic = string.IsNullOrEmpty(systemLic_TB.Text.ToString()) ? string.Empty : systemLic_TB.Text.ToString();
            string permanentLic = string.IsNullOrEmpty(permGameLic_TB.Text.ToString()) ? string.Empty : permGameLic_TB.Text.ToString();
            string temporaryLic = string.IsNullOrEmpty(tempGameLic_TB.Text.ToString()) ? string.Empty : tempGameLic_TB.Text.ToString();
            // Only whether each license is present is logged, not its text.
            mw.LogText("Updating Licenses... \n" +
                "System Lic: " + (!String.IsNullOrEmpty(systemLic)).ToString() + "\n" +
                "Permanent Lic: " + (!String.IsNullOrEmpty(permanentLic)).ToString() + "\n" +
                "Temporary Lic: " + (!String.IsNullOrEmpty(temporaryLic)).ToString());
            try
            {
                mw.legacyFileHelper.UpdateMultisportLicense(systemLic, permanentLic, temporaryLic);
            }
            catch (Exception err)
            {
                // Errors are logged and swallowed, so Submit still closes the window.
                mw.LogError(err.Message, err.StackTrace, "", false);
            }
        }

        private void submit_Btn_Click(object sender, RoutedEventArgs e)
        {
            UpdateLicenses();
            Close();

        }
    }
}
