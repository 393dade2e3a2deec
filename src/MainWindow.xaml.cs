/*
 * The main window: hosts the Overview, Software and Tracking pages and holds what they share,
 * the saved record (displayData), the logger, the legacy and calibration file helpers and the
 * cloud helper. LoadFromJsonFile reads the saved record and fills the page that asks for it.
 */
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using CynoTo.Containers;
using CynoTo.Handlers;
using CynoTo.Pages;
using CynoTo.Resources.CustomControls;

namespace CynoTo
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// The new DisplayData supplies cynoToSavedData, the saved record's path; LoadFromJsonFile
        /// replaces this object with the record read from that file.
        /// </summary>
        public DisplayData displayData = new DisplayData();
        public TextLogger logger = new TextLogger();
        public LoginInfo loginInfo = new LoginInfo();
        /// <summary>
        /// Stays null until SaveChangesToCloud creates a helper for each save.
        /// </summary>
        public WebRequestsHelper webReqHelp;
        public LegacyFileHelper legacyFileHelper;
        public ConfigFileHelper configFileHelper = new ConfigFileHelper();

        private readonly Overview overview;
        private readonly Software software;
        private readonly Tracking tracking;
        private readonly LocalDBHandler localDBHandler = new LocalDBHandler();
        private readonly ComboboxItems comboboxItems = new ComboboxItems();

        public MainWindow()
        {
            InitializeComponent();
            // Created here and not in its field initializer because it takes the logger, and a
            // field initializer cannot read another instance field.
            legacyFileHelper = new LegacyFileHelper(logger);

            // Each page is built with this window and kept in a readonly field, so
            // LoadFromJsonFile can reach its controls.
            overview_Tab.Content = overview = new Overview(this);
            software_Tab.Content = software = new Software(this);
            tracking_Tab.Content = tracking = new Tracking(this);
        }

        #region -------- Saved record --------
        public void LoadFromJsonFile(string callingSource, PageType page)
        {
            LogText("~~ LoadFromJsonFile called from " + callingSource + ".");
            // When the file is missing, the current displayData is kept and the page is filled
            // from it.
            if (File.Exists(displayData.cynoToSavedData))
            {
                displayData = JsonConvert.DeserializeObject<DisplayData>(File.ReadAllText(displayData.cynoToSavedData));
            }

            switch (page)
            {
                case PageType.Overview:
                    // The labels must be passed in the same order as the values array in
                    // ShowAccount.
                    ShowAccount(overview.customerName_Lbl, overview.salesforceId_Lbl, overview.teamviewerId_Lbl, overview.simulatorId_Lbl,
                        overview.simulatorModel_Lbl, overview.computer_Lbl, overview.projector_Lbl);
                    break;
                case PageType.Software:
                    ShowAccount(software.customerName_Lbl, software.salesforceId_Lbl, software.teamviewerId_Lbl, software.simulatorId_Lbl,
                        software.simulatorModel_Lbl, software.computer_Lbl, software.projector_Lbl);
                    break;
                case PageType.Tracking:
                    ShowTracking();
                    break;
            }
        }

        /// <summary>
        /// Pairs labels with values by position: customer name, Salesforce ID, TeamViewer ID, sim
        /// ID, model, computer, projector. Passing more than seven labels would index past the
        /// array.
        /// </summary>
        private void ShowAccount(params MainComponentTemplate[] labels)
        {
            string[] values = { displayData.CustomerName, displayData.SalesForceID, displayData.TeamviewerID, displayData.SimID.ToString(),
                displayData.SimModel, displayData.Computer, displayData.Projector };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].LabelContent = values[i];
            }
        }

        // Fills the Tracking page while its handlers neither save nor apply size defaults
        private void ShowTracking()
        {
            tracking.isPrepopulating = true;
            // Items are set only on the first call, while productLine_CB has no ItemsSource; later
            // calls reuse them and change only the selections.
            if (tracking.productLine_CB.comboBox.ItemsSource == null)
            {
                comboboxItems.SetItems();
                // The dictionary's items are key/value pairs, so the "Key" path both shows and
                // selects the product line's name.
                SetItems(tracking.productLine_CB, localDBHandler.GetProductLines(), "Key");
                SetItems(tracking.trackingType_CB, localDBHandler.GetProductLinesList(), "TrackingType");
                // These value paths let the record's SimModelCB and SimSizeCB strings select rows
                // by their Model and ModelSize properties.
                tracking.simModel_CB.comboBox.SelectedValuePath = "Model";
                tracking.simSize_CB.comboBox.SelectedValuePath = "ModelSize";
                tracking.ionVersion_CB.comboBox.ItemsSource = comboboxItems.IonVersion;
                tracking.ionOffset_CB.comboBox.ItemsSource = comboboxItems.IonOrientation;
                tracking.ionPutting_CB.comboBox.ItemsSource = comboboxItems.PuttingState;
                tracking.interface_CB.comboBox.ItemsSource = comboboxItems.Interface;
                tracking.trackingSys_CB.comboBox.ItemsSource = comboboxItems.TrackingSystem;
            }

            // Each selection fills the next dropdown's items; Custom's model and size are fixed
            tracking.productLine_CB.comboBox.SelectedValue = displayData.ProductLine;
            if (displayData.ProductLine != "Custom")
            {
                tracking.simModel_CB.comboBox.SelectedValue = displayData.SimModelCB;
                tracking.simSize_CB.comboBox.SelectedValue = displayData.SimSizeCB;
            }
            // The record holds translated labels: "LaunchMonitor" for K.I.T., "ION2.5" for 2.5
            tracking.trackingType_CB.comboBox.SelectedValue = FromLaunchMonitor(displayData.TrackingType);
            // A null or unlisted version falls to "None", the first item; for example, "ION3"
            // shows 3.0 and "ION4" shows None.
            SelectOrDefault(tracking.ionVersion_CB, displayData.IonVersion switch
            {
                "ION1" => "1.0",
                "ION2" => "2.0",
                "ION2.5" => "2.5",
                "ION3" => "3.0",
                _ => "None"
            });
            // For example, a null IonOrientation matches no item, so SelectOrDefault picks
            // "Center", the first item.
            SelectOrDefault(tracking.ionOffset_CB, displayData.IonOrientation);
            SelectOrDefault(tracking.ionPutting_CB, displayData.PuttingState);
            // An Interface of "LaunchMonitor" becomes "K.I.T.", which is in the Interface list;
            // other values pass through unchanged.
            SelectOrDefault(tracking.interface_CB, FromLaunchMonitor(displayData.Interface));
            SelectOrDefault(tracking.trackingSys_CB, displayData.TrackingSystem);

            tracking.ionCamera_toggle.IsToggleOn = displayData.IonCamera;
            tracking.swingCatalyst_toggle.IsToggleOn = displayData.CataEnabled;
            tracking.promptOnLaunch_toggle.IsToggleOn = displayData.CataCheckerEnabled;

            tracking.trackingDim_Lbl.LabelContent = displayData.TrackingDimensions;
            tracking.imageDim_Lbl.LabelContent = displayData.ImageDimensions;
            // The three single values get an inch mark, so a TeeToScreen of 120 shows 120".
            tracking.teeToScreen_Lbl.LabelContent = displayData.TeeToScreen + "\"";
            tracking.centerlineOffset_Lbl.LabelContent = displayData.IonOffset + "\"";
            tracking.frameSpacing_Lbl.LabelContent = displayData.FrameSpacing + "\"";

            // Switched while isPrepopulating is still true, so the page's handlers react to the
            // change as part of prepopulation.
            if (displayData.ProductLine == "K.I.T. Studio")
            {
                tracking.SetToKitTrackingMode(isKitTracking: true);
            }
            // Cleared last, so that only selections the user makes afterwards are saved and apply
            // size defaults.
            tracking.isPrepopulating = false;
        }

        /// <summary>
        /// The display path and the value path are the same, so the shown text is also the selected
        /// value.
        /// </summary>
        private static void SetItems(MainComponentTemplate dropdown, System.Collections.IEnumerable items, string path)
        {
            dropdown.comboBox.DisplayMemberPath = path;
            dropdown.comboBox.SelectedValuePath = path;
            dropdown.comboBox.ItemsSource = items;
        }

        // Dropdowns that the Tracking page reads without a null check start at their first item
        private static void SelectOrDefault(MainComponentTemplate dropdown, string value)
        {
            dropdown.comboBox.SelectedValue = value;
            // When no item equals the value, the combo box leaves SelectedIndex at -1.
            if (dropdown.comboBox.SelectedIndex < 0)
            {
                dropdown.comboBox.SelectedIndex = 0;
            }
        }

        private static string FromLaunchMonitor(string label) => label == "LaunchMonitor" ? "K.I.T." : label;

        // Lists this program's version and the versions that the record holds
        public void SetVersions(string page)
        {
            // Any page name other than "Overview" lists the versions in the Software page's panel.
            StackPanel versionInfo = page == "Overview" ? overview.versionInfo_SP : software.versionInfo_SP;
            var versions = new Dictionary<string, string>
            {
                ["CynoTo"] = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                ["DSP"] = displayData.DSPVersion,
                ["E6"] = displayData.E6Version,
                ["ION"] = displayData.IonVersionInOverview,
                ["Showdown"] = displayData.ShowdownVersion,
                ["Lasershot"] = displayData.LasershotVers,
            };
            // The panel is cleared first, so repeated calls do not add duplicate lines.
            versionInfo.Children.Clear();
            foreach (KeyValuePair<string, string> version in versions)
            {
                // A version the record lacks shows as a dash, for example "DSP: -".
                versionInfo.Children.Add(new TextBlock { Text = version.Key + ": " + (version.Value ?? "-") });
            }
        }
        #endregion

        #region -------- Cloud --------
        public void SaveChangesToCloud()
        {
            try
            {
                // Splits the projector name at spaces, so "Epson L520U" gives "Epson" and "L520U".
                // A name without a space makes projector[1] throw, and the catch below logs that
                // instead of sending.
                string[] projector = displayData.Projector.Split(' ');
                // DSPType is "Yes" only when the interface name contains "DSP", so "DSP Hub" gives
                // Yes and "Hub" gives No.
                var saveInfo = new SaveInfo
                {
                    trackSizeW = displayData.TrackingWidth.ToString(),
                    trackSizeH = displayData.TrackingHeight.ToString(),
                    DSPType = displayData.Interface.Contains("DSP") ? "Yes" : "No",
                    custFolderName = displayData.DspConfigFile ?? "",
                    ionPutt = displayData.PuttingState,
                    SimNameLic = displayData.SimName,
                    TVIDLic = displayData.TeamviewerID,
                    SFIDLic = displayData.SalesForceID,
                    simIDLic = displayData.SimID.ToString(),
                    cData = new SaveInfo.ConfigData
                    {
                        modelPos = displayData.SimModelCB,
                        sizePos = displayData.SimSizeCB,
                        puttingPos = displayData.PuttingState,
                        ionOrientation = displayData.IonOrientation,
                        productLine = displayData.ProductLine,
                        simComp = displayData.Computer,
                        simProj1 = projector[0],
                        simProj2 = projector[1],
                        frameSpacing = displayData.FrameSpacing.ToString(),
                        teeToScreen = displayData.TeeToScreen.ToString(),
                        ionOffset = displayData.IonOffset.ToString(),
                        imageWidth = displayData.ImageWidth.ToString(),
                        imageHeight = displayData.ImageHeight.ToString(),
                        trackType = displayData.TrackingType,
                        trackInterface = displayData.Interface,
                        trackSystemType = displayData.TrackingSystem,
                        ionEnabled = displayData.IonCamera,
                        cataEnabled = displayData.CataEnabled,
                        cataCheckerEnabled = displayData.CataCheckerEnabled,
                    },
                };
                // Built with this window, so a failed request is logged through this window's
                // logger. The send runs off the UI thread, and this method returns before it ends.
                webReqHelp = new WebRequestsHelper(this);
                webReqHelp.SendSaveData(saveInfo, displayData.SimID.ToString(), loginInfo.UserID);
            }
            catch (Exception exc)
            {
                // Only exceptions thrown while the record is built are caught here; the helper
                // logs the request's own failures.
                LogError("Failed to save config data to server. " + exc.Message, exc.StackTrace);
            }
        }

        // The answer to a sim ID request from the Edit account dialog
        public void SendInfo(string info)
        {
            // The helper calls this from a background task, so the work is moved to the UI thread
            // before displayData is changed or a message box is shown.
            Dispatcher.Invoke(() =>
            {
                // A numeric answer becomes the new SimID; the error codes err1 to err3 fail to
                // parse and are logged and shown in a popup with that code.
                if (int.TryParse(info, out int simId))
                {
                    displayData.SimID = simId;
                }
                else
                {
                    LogError("Failed to generate a sim ID.", "", info, true);
                }
            });
        }
        #endregion

        #region -------- Logging --------
        public void LogText(string text)
        {
            // Every line that goes through this window is timestamped.
            logger.LogText(text, true);
        }

        public void LogError(string message, string stackTrace = "", string errorCode = "", bool displayPopup = false)
        {
            logger.LogError(message, stackTrace, errorCode);
            // The log line is always written first; the message box appears only when the caller
            // asks for one.
            if (displayPopup)
            {
                MessageBox.Show("ERROR\nError Code [" + errorCode + "]\nMessage: " + message);
            }
        }
        #endregion
    }
}
