/*
 * Edits the main window's shared account record in a popup. When the grid loads, it fills the
 * projector list, shows the display controller name found through WMI, and binds the text boxes to
 * mw.displayData. Apply copies every field back onto that record, writes it to the local JSON
 * file, asks the main window to save to the cloud, and closes. Generate asks the server for a new
 * simulator ID, first filling empty TeamViewer and Salesforce boxes with 0.
 */
using System;
using System.Management;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CynoTo.Containers;
using Newtonsoft.Json;
using CynoTo.Handlers;
using MahApps.Metro.Controls;
using System.Windows.Media.Animation;

namespace CynoTo.Resources.CustomControls
{
    /// <summary>
    /// This is for the edit account popup that allow users to make modifications and changes to the account information such as customer name, sim name, and simulator number.
    /// </summary>
    public partial class EditAccount : MetroWindow
    {
        /// <summary>
        /// Owner window, whose displayData, logger, loginInfo and webReqHelp are read here;
        /// webReqHelp is also replaced on each Generate click.
        /// </summary>
        private MainWindow mw;
        private ComboboxItems comboboxItems { get; } = new ComboboxItems();
        public EditAccount(MainWindow mainWindow)
        {
            mw = mainWindow;
            InitializeComponent();
            AllowsTransparency = true;
        }

        #region close and apply
        private void close_Btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // This function changes and saves new account changes to the json file.
        private void apply_Btn_Click(object sender, RoutedEventArgs e)
        {
            // The record is updated and written locally before the cloud save is called.
            SaveChangesToJsonFile();
            mw.SaveChangesToCloud();
            Close();
        }
        #endregion

        // Gets the name of the display controller from the current computer
        private string GetComputerModel()
        {
            using var searcher = new ManagementObjectSearcher(@"root\CIMV2",
                   @"SELECT * FROM Win32_DisplayControllerConfiguration");
            string model = "";
            // Only the first result is used; with no results the empty string is returned.
            using var results = searcher.Get();
            foreach (ManagementObject item in results)
            {
                Console.WriteLine("Name: {0}", item["Name"]);
                model = item["Name"].ToString();
                return model;
            }
            return model;
        }

        // This function loads the json file and loads the information into the account information
        private void LoadJsonFile()
        {
            try
            {
                computerModel_Lbl.Content = GetComputerModel();
                customerName_TB.DataContext = mw.displayData;
                simName_TB.DataContext = mw.displayData;
                simulatorID_TB.DataContext = mw.displayData;
                // The combo box has no binding, so the saved projector is selected by value; no
                // item is selected if the value is not in the list.
                projector_CB.SelectedValue = mw.displayData.Projector;
                salesforceID_TB.DataContext = mw.displayData;
                teamviewerID_TB.DataContext = mw.displayData;
            }
            catch (JsonException ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        // This handles the projector combobox items
        private void PopulateCombobox()
        {
            comboboxItems.SetItems();
            projector_CB.ItemsSource = comboboxItems.Projector;
        }

        // This function writes the new changes to the json file and stored on computer
        private void SaveChangesToJsonFile()
        {
            mw.displayData.Computer = computerModel_Lbl.Content.ToString();
            mw.displayData.CustomerName = customerName_TB.Text;
            mw.displayData.SimName = simName_TB.Text;
            // A simulator ID box that holds no whole number keeps the saved ID, as its binding does.
            mw.displayData.SimID = int.TryParse(simulatorID_TB.Text, out int simId) ? simId : mw.displayData.SimID;
            // For a non-editable combo box, Text is the shown text of the selected item, and empty
            // when nothing is selected.
            mw.displayData.Projector = projector_CB.Text;
            mw.displayData.SalesForceID = salesforceID_TB.Text;
            mw.displayData.TeamviewerID = teamviewerID_TB.Text;
            mw.displayData.SaveToJSON("EditAccount-SaveChangesToJsonFIle", mw.logger);
        }

        // When grid is loaded it does its stuff
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Items go in first so LoadJsonFile can select the saved projector among them.
            PopulateCombobox();
            LoadJsonFile();
        }

        // When generate button is clicked it will request a new sim id from the server for the account
        private void generate_Btn_Click(object sender, RoutedEventArgs e)
        {
            mw.webReqHelp = new WebRequestsHelper(mw);
            if (simName_TB.Text == "")
            {
                MessageBox.Show("Please enter a sim name to generate sim ID.");
                return;
            }
            // Empty IDs become 0 in the boxes themselves, so the request and a later Apply both
            // see 0.
            teamviewerID_TB.Text = teamviewerID_TB.Text == "" ? "0" : teamviewerID_TB.Text;
            salesforceID_TB.Text = salesforceID_TB.Text == "" ? "0" : salesforceID_TB.Text;
            mw.webReqHelp.RegisterNewSimId(simName_TB.Text, teamviewerID_TB.Text, salesforceID_TB.Text, mw.loginInfo.UserID, mw.loginInfo.OrgID);
        }
    }
}
