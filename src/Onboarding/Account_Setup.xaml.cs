/*
 * Onboarding page that collects account details into the shared FirstTimeSetup's displayData. On
 * load it fills the projector list and puts into a label the name of the first display controller
 * that WMI reports. Every field is copied and saved to JSON both on the Next click and whenever
 * the page loses focus. Only a projector selection is needed for the page to count as submittable.
 */
using CynoTo.Containers;
using System.Management;
using System.Windows;
using System.Windows.Controls;


namespace CynoTo.Onboarding
{
    /// <summary>
    /// Interaction logic for AccountSetup.xaml
    /// </summary>
    public partial class Account_Setup : UserControl
    {
        #region Variables

        public string cynoToSavedData = System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.CommonApplicationData)
                + @"\EltaZa\Sim Settings\cynoToSavedData.json";

        FirstTimeSetup fts;
        private bool isSubmittable;

        #endregion


        #region Constructor, getters and setters
        public Account_Setup(FirstTimeSetup firstTimeSetup)
        {
            InitializeComponent();
            PopulateComboboxes();

            computerModel_Lbl.Content = GetComputerModel();
            // The save handlers below dereference fts, and it is assigned here, after the label is
            // filled.
            this.fts = firstTimeSetup;
        }

        /// <summary>
        /// The getter reads the combobox directly, so the page is submittable as soon as any
        /// projector is selected.
        /// </summary>
        public bool IsSubmittable { get => projectorModel_CB.SelectedValue != null; set => isSubmittable = value; }
        private ComboboxItems comboboxItems { get; } = new ComboboxItems();
        #endregion


        #region Form Logic

        private void PopulateComboboxes()
        {
            comboboxItems.SetItems();

            projectorModel_CB.ItemsSource = comboboxItems.Projector;
        }

        /// <summary>
        /// Asks WMI for Win32_DisplayControllerConfiguration and returns the Name of the first
        /// result, or an empty string if there are none.
        /// </summary>
        private string GetComputerModel()
        {
            using ManagementObjectSearcher graphicsCard = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_DisplayControllerConfiguration");
            string graphicsCardName = "";
            using ManagementObjectCollection results = graphicsCard.Get();
            foreach (ManagementObject managementObject in results)
            {
                System.Console.WriteLine("Name: {0}", managementObject["Name"]);
                graphicsCardName = managementObject["Name"].ToString();
                // Returning inside the loop means only the first controller is used.
                return graphicsCardName;
            }

            return graphicsCardName;

        }


        #endregion

        #region Event handlers

        private void next_Btn_Click(object sender, RoutedEventArgs e)
        {
            SaveChangesToJSONFile();
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            SaveChangesToJSONFile();
        }

        private void SaveChangesToJSONFile()
        {
            fts.displayData.Computer = computerModel_Lbl.Content.ToString();
            fts.displayData.CustomerName = customerName_TB.Text;
            // With no projector selected, any earlier value in displayData is kept.
            if (projectorModel_CB.SelectedValue != null)
            {
                fts.displayData.Projector = projectorModel_CB.SelectedValue.ToString();
            }
            fts.displayData.SimName = simulatorName_TB.Text;
            fts.displayData.TeamviewerID = teamViewerID_TB.Text;
            fts.displayData.SalesForceID = salesforceID_TB.Text;
            // Sim ID text that is not a number, such as "12a", is stored as 0.
            fts.displayData.SimID = int.TryParse(simulatorID_TB.Text, out int simId) ? simId : 0;

            // The string passed in names the caller for the logger.
            fts.displayData.SaveToJSON("AccountSetup-SaveChangesToJSONFile", fts.logger);
        }

        #endregion
    }
}
