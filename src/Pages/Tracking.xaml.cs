/*
 * Backs the tracking settings page. Combo-box, toggle and label handlers keep the page's controls
 * consistent with each other and copy their state into the main window's shared displayData, which
 * is then saved to the cloud, to JSON and to legacy files. Selections cascade: a product line
 * change refills the model list, a model change refills the size list, and a size change fills the
 * dimension labels from the chosen size's text. The public isPrepopulating flag stops defaults and
 * saves while the page is being filled from stored data. Editable labels commit typed numbers on
 * Enter or after losing focus, and image buttons launch external tools; when two of those tools
 * exit, the page reloads calibration values.
 */
using CynoTo.Containers;
using CynoTo.Handlers;
using CynoTo.Resources.CustomControls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CynoTo.Pages
{
    /// <summary>
    /// Interaction logic for Tracking.xaml
    /// </summary>
    public partial class Tracking : UserControl
    {
        #region Variables

        /// <summary>
        /// A separate database handler is created for each page instance. It supplies the model
        /// list for a product line id and the size list for a model name.
        /// </summary>
        private LocalDBHandler LocalDBHandler { get; } = new LocalDBHandler();
        /// <summary>
        /// The owning window holds the shared displayData and the logging and save helpers that
        /// every handler here writes through. It is assigned in the constructor, so no handler can
        /// use it before then.
        /// </summary>
        private MainWindow mw;
        /// <summary>
        /// Holds the result of the most recent save attempt, which SaveBTN_Click reads. It is set
        /// true after a full save and false only on a JSON serialization error, so skipped saves
        /// leave the previous value in place.
        /// </summary>
        private bool saveSuccessful;
        /// <summary>
        /// While true, SaveChangesToJsonFile writes nothing, and the selection handlers skip
        /// applying size defaults and choosing a tracking type. This keeps the values being loaded
        /// from being overwritten by the cascade those loads set off.
        /// </summary>
        public bool isPrepopulating;
        /// <summary>
        /// Tokens of the last split sim size item, kept between calls to SetDefaultValues.
        /// </summary>
        private string[] longItem;

        #endregion Variables

        public Tracking(MainWindow mainWindow)
        {
            InitializeComponent();

            // Assign the main window parameter
            mw = mainWindow;
        }

        #region Private Methods

        // Populate tab once initialized
        private void tracking_Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading the page asks the main window to fill it from the stored JSON for the
            // tracking page type.
            mw.LoadFromJsonFile("Tracking-tracking_Grid_Loaded", Containers.PageType.Tracking);
        }

        // Called when the sim size selection is changed
        // Sets the default values for the selected sim size
        private void SetDefaultValues()
        {
            // Splitting on braces, quotes, colons and commas turns an item text such as
            // {"A":"1","B":"2"} into the alternating tokens A, 1, B, 2. Keys therefore sit at even
            // indexes, and each key's value sits at the next odd index.
            char[] delimiterChars = { '{', '"', ':', '"', '}', ',' };

            // Nothing happens until a size is selected.
            if (simSize_CB.comboBox.SelectedItem is not null)
            {
                // In the custom case nothing is read from the size item. Every derived label is
                // zeroed, the first orientation entry is chosen, and the configuration file is set
                // to None.
                if (productLine_CB.comboBox.SelectedValue.ToString() == "Custom")
                {
                    mw.LogText("Sim is custom. Setting default values for custom sim.");
                    mw.displayData.DspConfigFile = "None";
                    trackingDim_Lbl.LabelContent = "0\" x 0\"";
                    imageDim_Lbl.LabelContent = "0\" x 0\"";
                    frameSpacing_Lbl.LabelContent = "0\"";
                    ionOffset_CB.comboBox.SelectedIndex = 0;
                    teeToScreen_Lbl.LabelContent = "0\"";
                    centerlineOffset_Lbl.LabelContent = "0\"";
                }
                else
                {
                    mw.LogText("Setting default values for : " + mw.displayData.SimModel);
                    longItem = simSize_CB.comboBox.SelectedItem.ToString().Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    // Scans every token for the configuration file key and takes the token after
                    // it as its value. A value equal to the text DSPConfigFileLegacy is stored as
                    // None instead.
                    for (int i = 0; i < longItem.Length; i++)
                    {
                        if (longItem[i] == "DSPConfigFile")
                        {
                            if (longItem[i + 1] != "DSPConfigFileLegacy")
                            {
                                mw.displayData.DspConfigFile = longItem[i + 1];
                            }
                            else
                            {
                                mw.displayData.DspConfigFile = "None";
                            }
                        }
                    }
                    // The fixed positions are odd indexes, so they hold values: index 9 is the
                    // value of the 5th pair, 11 of the 6th, and so on up to 23 for the 12th. With
                    // tokens 120 at index 9 and 96 at index 11, the label reads 120" x 96".
                    // Parsing uses the invariant culture, so a dot is always the decimal point.
                    // SaveChangesToJsonFile splits this " x " form back into two numbers.
                    trackingDim_Lbl.LabelContent = double.Parse(longItem[9], CultureInfo.InvariantCulture) + "\" x " + double.Parse(longItem[11], CultureInfo.InvariantCulture) + "\""; //Tracking WxH - Actual Values 9,11
                    imageDim_Lbl.LabelContent = double.Parse(longItem[13], CultureInfo.InvariantCulture) + "\" x " + double.Parse(longItem[15], CultureInfo.InvariantCulture) + "\""; //Image WxH - Actual Values 13,15
                    frameSpacing_Lbl.LabelContent = double.Parse(longItem[17], CultureInfo.InvariantCulture) + "\""; //FrameSpacingVertical - Actual Value 17
                    // The 10th value must be exactly the lowercase text true to select the first
                    // orientation entry. Anything else, including True, selects the second entry.
                    if (longItem[19] == "true") //MirrorOnX
                    {
                        ionOffset_CB.comboBox.SelectedIndex = 0;
                    }
                    else { ionOffset_CB.comboBox.SelectedIndex = 1; }
                    teeToScreen_Lbl.LabelContent = double.Parse(longItem[21], CultureInfo.InvariantCulture) + "\""; //TeeToScreenDistance - Actual Value 21
                    centerlineOffset_Lbl.LabelContent = double.Parse(longItem[23], CultureInfo.InvariantCulture) + "\""; // CenterlineOffset - Actual Value 23
                }
            }
        }

        /// <summary>
        /// Reacts to a product line change by refilling the model list. Setting the model
        /// SelectedIndex raises SimModel_CB_SelectionChanged, which refills sizes and in turn
        /// raises SimSize_CB_SelectionChanged. One product line change can therefore run the whole
        /// chain down to size defaults and saves.
        /// </summary>
        private void ProductLine_CB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox? comboBox = e.OriginalSource as ComboBox;
            object? selectedItem = comboBox.SelectedItem;
            // Uses the same key/value split as SetDefaultValues, plus brackets. results[3] is
            // therefore the value of the second pair: tokens Name, Pro, Id, 4 give 4, which is
            // converted to the integer id used to fetch models.
            char[] delimiterChars = { '[', '{', '"', ':', '"', '}', ',', ']' };
            List<string> customList = new List<string> { "Custom" };
            string[]? results = selectedItem?.ToString().Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

            if (selectedItem is not null)
            {
                mw.LogText("Product Line selection was changed. Product Line selected item value: " + selectedItem.ToString());

                // Custom replaces both lists with a single Custom entry and locks them. Selecting
                // that entry raises the size handler, whose SetDefaultValues call zeroes the
                // labels. The tracking dimension label also becomes editable so real values can be
                // typed in.
                if (comboBox.SelectedValue.ToString() == "Custom")
                {
                    // run custom logic on tracking stuffs
                    trackingDim_Lbl.CanEdit = true;
                    simModel_CB.comboBox.DisplayMemberPath = "";
                    simModel_CB.comboBox.ItemsSource = customList;
                    simModel_CB.comboBox.SelectedIndex = 0;
                    simModel_CB.comboBox.IsEnabled = false;
                    simSize_CB.comboBox.DisplayMemberPath = "";
                    simSize_CB.comboBox.ItemsSource = customList;
                    simSize_CB.comboBox.SelectedIndex = 0;
                    simSize_CB.comboBox.IsEnabled = false;
                    // Refreshes the edit button after CanEdit changes; the same call follows the
                    // reset to false below.
                    trackingDim_Lbl.UpdateEditButtonVisibility();

                    SaveChangesToJsonFile("ProductLine_CB_SelectionChanged");
                }
                else
                {
                    // Switching back from Custom restores the display path and re-enables the
                    // model list before new items are bound.
                    simModel_CB.comboBox.DisplayMemberPath = "Model";
                    simModel_CB.comboBox.IsEnabled = true;
                    simModel_CB.comboBox.ItemsSource = LocalDBHandler.GetSimModelsList(Convert.ToInt32(results[3]));
                    simModel_CB.comboBox.SelectedIndex = 0;

                    // A tracking type is chosen automatically only on a user change, not while
                    // stored values are loaded.
                    if (isPrepopulating == false)
                    {
                        // Unlocks tracking type, interface and system first, so an earlier kit
                        // selection does not leave them disabled. The switch then sets a tracking
                        // type, and that type's own handler may lock interface and system again.
                        SetToKitTrackingMode(isKitTracking: false);
                        switch (comboBox.SelectedValue.ToString())
                        {
                            case "Legacy":
                                trackingType_CB.comboBox.SelectedValue = "IR Tracks";
                                break;
                            case "Sport":
                                trackingType_CB.comboBox.SelectedValue = "Linescan";
                                break;
                            case "Pro":
                                trackingType_CB.comboBox.SelectedValue = "IR Tracks";
                                break;
                            case "Pro 2":
                                trackingType_CB.comboBox.SelectedValue = "G3LS";
                                break;
                            // This product line does not set a type in the switch;
                            // SetToKitTrackingMode selects and locks the kit values itself.
                            // Product lines not listed here keep the current type.
                            case "K.I.T. Studio":
                                SetToKitTrackingMode(isKitTracking: true);
                                break;
                        }
                    }

                    // Set tracking dimension values back to default because custom may have been active
                    trackingDim_Lbl.CanEdit = false;
                    // Leaving custom mode makes the dimension label read-only again; its value
                    // comes from the size defaults applied through the cascade.
                    trackingDim_Lbl.UpdateEditButtonVisibility();
                }
            }
        }

        /// <summary>
        /// Refills the size list for the chosen model and selects its first entry, which raises
        /// SimSize_CB_SelectionChanged when the selection changes, and then saves. A cleared model
        /// selection only logs.
        /// </summary>
        private void SimModel_CB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            object? simItem = (e.OriginalSource as ComboBox).SelectedValue;

            mw.LogText("Sim Model Selection has changed");
            if (simItem != null)
            {
                mw.LogText("Sim Model selected value: " + simItem.ToString());
                simSize_CB.comboBox.DisplayMemberPath = "ModelSize";
                simSize_CB.comboBox.ItemsSource = LocalDBHandler.GetSimSizeList(simItem.ToString());
                simSize_CB.comboBox.SelectedIndex = 0;
                simSize_CB.comboBox.IsEnabled = true;

                SaveChangesToJsonFile("SimModel_CB_SelectionChanged");
            }
        }

        private void SimSize_CB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox? comboBox = e.OriginalSource as ComboBox;
            object? selectedItem = comboBox.SelectedItem;

            mw.LogText("Sim size selection has changed");
            if (selectedItem is not null)
            {
                if (comboBox.SelectedValue is not null)
                {
                    mw.LogText("sim size selected item value: " + comboBox.SelectedValue.ToString());
                }

                // Defaults are applied only on user changes; during prepopulation the labels keep
                // the loaded values. The save below is itself skipped while prepopulating.
                if (isPrepopulating == false)
                {
                    this.SetDefaultValues();
                }
                SaveChangesToJsonFile("SimSize_CB_SelectionChanged");
            }
        }

        // Populate buttons for ION iteration
        private void IonVersion_CB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each ION version shows its own set of up to three tool buttons, and their texts are
            // the keys that OnButtonClick looks up. None and unknown versions hide the whole
            // button strip.
            object? selectedItem = (e.OriginalSource as ComboBox).SelectedItem;
            mw.LogText("Ion version changed. Populating buttons based on selection. Selection is : " + selectedItem.ToString());

            switch (selectedItem.ToString())
            {
                case "None":
                    ionImgBtn_Border.Visibility = Visibility.Collapsed;
                    break;
                case "1.0":
                    ionImgBtn_Border.Visibility = Visibility.Visible;
                    separator_Ion.Visibility = Visibility.Visible;
                    separator2_Ion.Visibility = Visibility.Visible;
                    imgButton_Ion.Visibility = Visibility.Visible;
                    imgButton_Ion.Text = "ION 1 Calibration";
                    imgButton2_Ion.Visibility = Visibility.Visible;
                    imgButton2_Ion.Text = "uEye Cockpit";
                    imgButton3_Ion.Visibility = Visibility.Visible;
                    imgButton3_Ion.Text = "IDS Cam Mgr";
                    break;
                case "2.0":
                    ionImgBtn_Border.Visibility = Visibility.Visible;
                    separator_Ion.Visibility = Visibility.Visible;
                    separator2_Ion.Visibility = Visibility.Visible;
                    imgButton_Ion.Visibility = Visibility.Visible;
                    imgButton_Ion.Text = "ION 2 Calibration";
                    imgButton2_Ion.Visibility = Visibility.Visible;
                    imgButton2_Ion.Text = "uEye Cockpit";
                    imgButton3_Ion.Visibility = Visibility.Visible;
                    imgButton3_Ion.Text = "IDS Cam Mgr";
                    break;
                case "2.5":
                    ionImgBtn_Border.Visibility = Visibility.Visible;
                    separator_Ion.Visibility = Visibility.Visible;
                    separator2_Ion.Visibility = Visibility.Visible;
                    imgButton_Ion.Visibility = Visibility.Visible;
                    imgButton_Ion.Text = "ION 2.5 Calibration";
                    imgButton2_Ion.Visibility = Visibility.Visible;
                    imgButton2_Ion.Text = "uEye Cockpit";
                    imgButton3_Ion.Visibility = Visibility.Visible;
                    imgButton3_Ion.Text = "ION Diag Utility";
                    break;
                // Version 3.0 uses two buttons. The second becomes the diagnostic utility, whose
                // executable OnButtonClick picks using this combo box's value.
                case "3.0":
                    ionImgBtn_Border.Visibility = Visibility.Visible;
                    separator_Ion.Visibility = Visibility.Visible;
                    separator2_Ion.Visibility = Visibility.Collapsed;
                    imgButton_Ion.Visibility = Visibility.Visible;
                    imgButton_Ion.Text = "ION 3 Calibration";
                    imgButton2_Ion.Visibility = Visibility.Visible;
                    imgButton2_Ion.Text = "ION Diag Utility";
                    imgButton3_Ion.Visibility = Visibility.Collapsed;
                    break;
                default:
                    ionImgBtn_Border.Visibility = Visibility.Collapsed;
                    break;
            }

            // Saves regardless of which branch ran.
            SaveChangesToJsonFile("IonVersion_CB_SelectionChanged");
        }

        // Populate buttons for tracking type selections
        private void TrackingType_CB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            object? selectedItem = (e.OriginalSource as ComboBox).SelectedItem;

            if (selectedItem is not null)
            {
                mw.LogText("Tracking type selection changed. Populating buttons based on selection. Selection : " + selectedItem.ToString());
                // Each tracking type shows its own tool buttons and may force the interface and
                // tracking system. G3LS and Linescan select a fixed interface and the first system
                // entry and then lock both. IR Tracks and unknown types unlock them.
                if (trackingType_CB.comboBox.SelectedValue is not null)
                {
                    switch (trackingType_CB.comboBox.SelectedValue.ToString())
                    {
                        case "G3LS":
                            trackingImgBtn_Border.Visibility = Visibility.Visible;
                            imgButton_Tracking.Visibility = Visibility.Visible;
                            imgButton_Tracking.Text = "Lineview";
                            imgButton2_Tracking.Visibility = Visibility.Visible;
                            imgButton2_Tracking.Text = "EVENT";
                            imgButton3_Tracking.Visibility = Visibility.Collapsed;
                            separator_Tracking.Visibility = Visibility.Visible;
                            separator2_Tracking.Visibility = Visibility.Collapsed;
                            interface_CB.comboBox.SelectedValue = "g3ls";
                            interface_CB.comboBox.IsEnabled = false;
                            trackingSys_CB.comboBox.SelectedIndex = 0;
                            trackingSys_CB.comboBox.IsEnabled = false;
                            break;
                        case "IR Tracks":
                            trackingImgBtn_Border.Visibility = Visibility.Visible;
                            imgButton_Tracking.Visibility = Visibility.Visible;
                            imgButton_Tracking.Text = "NOMASK";
                            imgButton2_Tracking.Visibility = Visibility.Visible;
                            imgButton2_Tracking.Text = "EVENT";
                            imgButton3_Tracking.Visibility = Visibility.Collapsed;
                            separator_Tracking.Visibility = Visibility.Visible;
                            separator2_Tracking.Visibility = Visibility.Collapsed;
                            interface_CB.comboBox.IsEnabled = true;
                            trackingSys_CB.comboBox.IsEnabled = true;
                            break;
                        case "Linescan":
                            trackingImgBtn_Border.Visibility = Visibility.Visible;
                            imgButton_Tracking.Visibility = Visibility.Visible;
                            imgButton_Tracking.Text = "Profile";
                            imgButton2_Tracking.Visibility = Visibility.Visible;
                            imgButton2_Tracking.Text = "EVENT";
                            imgButton3_Tracking.Visibility = Visibility.Visible;
                            imgButton3_Tracking.Text = "Run LS Cal";
                            separator_Tracking.Visibility = Visibility.Visible;
                            separator2_Tracking.Visibility = Visibility.Visible;
                            trackingSys_CB.comboBox.SelectedIndex = 0;
                            trackingSys_CB.comboBox.IsEnabled = false;
                            interface_CB.comboBox.SelectedValue = "Hub";
                            interface_CB.comboBox.IsEnabled = false;
                            break;
                        default:
                            trackingImgBtn_Border.Visibility = Visibility.Collapsed;
                            trackingSys_CB.comboBox.IsEnabled = true;
                            interface_CB.comboBox.IsEnabled = true;
                            break;
                    }
                }
                SaveChangesToJsonFile("TrackingType_CB_SelectionChanged");
            }
        }

        /// <summary>
        /// Shared handler for the plain drop-downs. It logs only user changes, then saves; the save
        /// is skipped anyway while prepopulating.
        /// </summary>
        private void DropdownSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is MainComponentTemplate mainComponent && !isPrepopulating)
            {
                mw.LogText($"Combobox: {mainComponent.Name} selection was changed");
            }

            SaveChangesToJsonFile(nameof(DropdownSelectionChanged));
        }

        /// <summary>
        /// Saves, then passes the outcome to the clicked button so it can show success or failure.
        /// If the save was skipped, the previous outcome is shown.
        /// </summary>
        private void SaveBTN_Click(object sender, RoutedEventArgs e)
        {
            mw.LogText("Save button clicked.");
            SaveChangesToJsonFile(nameof(SaveBTN_Click));
            (e.OriginalSource as SaveButton).IsSaveSuccessful = saveSuccessful;
        }

        // Saves any changes that could affect the tracking environment
        private void SaveChangesToJsonFile(string callingSource)
        {
            // Only a JSON serialization error is caught; it marks the save as failed and logs the
            // stack trace.
            try
            {
                if (isPrepopulating == false)
                {
                    mw.LogText("Saving changes in tracking tab to JSON file.");

                    // Splitting on quotes, backslash, the letter x and spaces breaks a label such
                    // as 10" x 8" or 10"x 8" into 10 and 8. ParseDouble trims single values with
                    // the same set.
                    char[] delimiterChars = { '\"', '"', '\\', 'x', ' ' };

                    // Selections that may be empty are copied only when present, so displayData
                    // keeps its earlier value for them.
                    if (productLine_CB.comboBox.SelectedValue is not null)
                    {
                        mw.displayData.ProductLine = productLine_CB.comboBox.SelectedValue.ToString();
                    }

                    if (simModel_CB.comboBox.SelectedValue is not null)
                    {
                        mw.displayData.SimModelCB = simModel_CB.comboBox.SelectedValue.ToString();
                    }

                    if (simSize_CB.comboBox.SelectedValue is not null)
                    {
                        mw.displayData.SimSizeCB = simSize_CB.comboBox.SelectedValue.ToString();
                    }

                    // The first token is the width and the second the height.
                    List<string> dimArray = trackingDim_Lbl.LabelContent.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries).ToList();
                    mw.displayData.TrackingWidth = ParseDouble(dimArray[0]);
                    mw.displayData.TrackingHeight = ParseDouble(dimArray[1]);

                    mw.displayData.IonCamera = ionCamera_toggle.IsToggleOn;
                    mw.displayData.IonVersion = ionVersion_CB.comboBox.SelectedValue.ToString(); // These can't be null, there are defaults
                    mw.displayData.IonOrientation = ionOffset_CB.comboBox.SelectedValue.ToString();
                    mw.displayData.TeeToScreen = ParseDouble(teeToScreen_Lbl.LabelContent);
                    mw.displayData.PuttingState = ionPutting_CB.comboBox.SelectedValue.ToString();
                    mw.displayData.IonOffset = ParseDouble(centerlineOffset_Lbl.LabelContent);
                    mw.displayData.CataEnabled = swingCatalyst_toggle.IsToggleOn;
                    mw.displayData.CataCheckerEnabled = promptOnLaunch_toggle.IsToggleOn;

                    if (trackingType_CB.comboBox.SelectedValue is not null)
                    {
                        mw.displayData.TrackingType = trackingType_CB.comboBox.SelectedValue.ToString();
                    }

                    mw.displayData.Interface = interface_CB.comboBox.SelectedValue.ToString();
                    mw.displayData.TrackingSystem = trackingSys_CB.comboBox.SelectedValue.ToString();

                    List<string> trackDimArray = imageDim_Lbl.LabelContent.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries).ToList();
                    mw.displayData.ImageWidth = ParseDouble(trackDimArray[0]);
                    mw.displayData.ImageHeight = ParseDouble(trackDimArray[1]);
                    mw.displayData.FrameSpacing = ParseDouble(frameSpacing_Lbl.LabelContent);

                    // The writes happen in this order: cloud first, then the local JSON, then the
                    // legacy files built from the same displayData. saveSuccessful is set only
                    // after all three return.
                    mw.SaveChangesToCloud();
                    mw.displayData.SaveToJSON("Tracking-SaveChangesToJsonFile", mw.logger);
                    mw.legacyFileHelper.UpdateLegacyFiles(mw.displayData);
                    
                    saveSuccessful = true;
                    mw.LogText("Changes made to tracking tab were successfully saved.");
                }
            }
            catch (Newtonsoft.Json.JsonSerializationException err)
            {
                mw.LogError("Json file failed to save.", err.StackTrace, "", false);
                saveSuccessful = false;
            }
        }

        /// <summary>
        /// Trims the label characters from both ends and parses with the current culture, unlike
        /// the invariant parsing in SetDefaultValues. Text that is not a number gives 0: 12.5"
        /// becomes 12.5, and abc becomes 0.
        /// </summary>
        private double ParseDouble(string doubleString)
        {
            char[] delimiterChars = { '\"', '"', '\\', 'x', ' ' };
            doubleString = doubleString.Trim(delimiterChars);

            return Double.TryParse(doubleString, out double parsed) ? parsed : 0;
        }

        /// <summary>
        /// Commits an edited value after focus leaves. The work waits 200 ms on a thread-pool task
        /// and then runs on the UI thread. By then focus may have moved to the other half of a dual
        /// textbox, and an Escape press may have set OperationCanceled.
        /// </summary>
        private void TextboxLostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as MainComponentTemplate;
            if (textbox != null)
            {
                mw.LogText("Textbox: " + textbox.Name + " has lost focus.");

                Task.Run(async () =>
                {
                    await Task.Delay(200);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (textbox.IsDualTextbox)
                        {
                            if (textbox.OperationCanceled == false) // This is set in the uc when the event escape is called
                            {
                                // Moving from the first half of a dual textbox to the second must
                                // not commit, so the commit happens only when neither half has
                                // focus.
                                if (!textbox.firstValueTextbox.IsFocused && !textbox.secondValueTextbox.IsFocused)
                                {
                                    if (textbox.dualTextbox.IsVisible)
                                    {
                                        // The value is written as W"x H", a form
                                        // SaveChangesToJsonFile splits back into two numbers. Both
                                        // halves go through ParseDouble, so blank or invalid input
                                        // becomes 0.
                                        textbox.LabelContent = this.ParseDouble(textbox.firstValueTextbox.Text).ToString() + "\"x " +
                                            this.ParseDouble(textbox.secondValueTextbox.Text).ToString() + "\"";

                                        textbox.CollapseTextboxes();

                                        SaveChangesToJsonFile(nameof(TextboxLostFocus) + "_01");
                                    }
                                }
                            }

                        }
                        else
                        {
                            if (textbox.OperationCanceled == false)
                            {
                                if (textbox.textbox.IsVisible)
                                {
                                    textbox.LabelContent = this.ParseDouble(textbox.textbox.Text).ToString() + "\"";

                                    textbox.CollapseTextboxes();

                                    SaveChangesToJsonFile(nameof(TextboxLostFocus) + "_02");
                                }
                            }
                        }

                        // Reset the cancel flag that was set by the escape key in the uc
                        if (textbox.OperationCanceled)
                        {
                            // Clearing the flag here lets the next edit commit normally after a
                            // cancelled one.
                            textbox.OperationCanceled = false;
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Maps each button text to a tool executable and starts the one matching the clicked
        /// button, with the executable's own folder as working directory. If the file is missing, a
        /// message box is shown and an error is logged instead.
        /// </summary>
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> savedButtonCollection = new Dictionary<string, string>();

            savedButtonCollection.Add("ION 1 Calibration", "C:\\TORBENIA\\Tools\\SysTool\\Ion_Calibration_Tool_start.bat");
            savedButtonCollection.Add("ION 2 Calibration", "C:\\TORBENIA\\Tools\\SysTool\\Ion_Calibration_Tool_start.bat");
            savedButtonCollection.Add("ION 2.5 Calibration", "C:\\TORBENIA\\Ion2.5\\Bin\\Ion Utilities\\TorbeniaIonCamCalibrationUtility.exe");
            savedButtonCollection.Add("ION 3 Calibration", "C:\\TORBENIA\\Ion3\\Bin\\Ion Utilities\\TorbeniaIonCamCalibrationUtility.exe");
            savedButtonCollection.Add("Lineview", "C:\\TORBENIA\\Tools\\G3LS LineView\\Torbenia.LineScan.LineView.exe");
            savedButtonCollection.Add("EVENT", "C:\\TORBENIA-Sports\\Tools\\Event Viewer.exe");
            savedButtonCollection.Add("NOMASK", "C:\\TORBENIA\\Tools\\Diagnostics\\nomask.exe");
            savedButtonCollection.Add("Profile", "C:\\TORBENIA-Sports\\Tools\\Profile Viewer.exe");
            savedButtonCollection.Add("Run LS Cal", "C:\\TORBENIA-Sports\\Tools\\LLCP\\LLC2_Pico.exe");
            savedButtonCollection.Add("uEye Cockpit", "C:\\Program Files\\IDS\\uEye\\Program\\uEyeCockpit.exe");
            savedButtonCollection.Add("IDS Cam Mgr", "C:\\Windows\\Sysnative\\IdsCameraManager.exe");
            savedButtonCollection.Add("ION Diag Utility - 2.5", "C:\\TORBENIA\\Ion2.5\\Bin\\Ion Utilities\\TorbeniaIonCamDiagConsole.exe");
            savedButtonCollection.Add("ION Diag Utility - 3.0", "C:\\TORBENIA\\Ion3\\Bin\\Ion Utilities\\TorbeniaIonCamDiagConsole.exe");

            string? executablePath;
            ImageButton? imageButton = sender as ImageButton;

            mw.LogText("Button: " + imageButton.Text + " has been clicked.");

            // Every entry is checked, and an exact text match starts its tool.
            foreach (KeyValuePair<string, string> savedButton in savedButtonCollection)
            {
                if (imageButton != null)
                {
                    if (imageButton.Text.Equals(savedButton.Key)) 
                    {
                        executablePath = savedButton.Value;

                        mw.LogText("Running process for " + savedButton.Key + " at executable path : " + savedButton.Value);
                        if (File.Exists(executablePath))
                        {
                            ProcessStartInfo startInfo = new ProcessStartInfo(executablePath);
                            startInfo.WorkingDirectory = Path.GetDirectoryName(executablePath);
                            
                            Process process = new Process();
                            process.EnableRaisingEvents = true; // Enable the for exit event

                            // Calibration software whose results are pulled back in once the process exits
                            if (executablePath.Contains("LLC2_Pico") || executablePath.Contains("LineView"))
                            {
                                // Only these two tools subscribe, so only their exit reloads
                                // calibration values. Exited is raised only because
                                // EnableRaisingEvents was set above.
                                process.Exited += CalibrationProcess_Exited;
                                mw.LogText("Launching this calibration software will trigger a calibration file retrieval.");
                            }

                            process.StartInfo = startInfo;
                            process.Start();
                            
                        }
                        else
                        {
                            MessageBox.Show("Executable not on this machine", savedButton.Key, MessageBoxButton.OK);
                            mw.LogError($"Executable for {savedButton.Key} was not on this machine.");
                        }
                    }

                    // The diagnostic button text has no exact key, so its key is built from the
                    // current ION version: version 3.0 selects the entry ending in - 3.0. A
                    // version without such an entry starts nothing.
                    var ionDiagUtilityVersion = this.ionVersion_CB.comboBox.SelectedValue.ToString();
                    if (imageButton.Text.Contains("ION Diag Utility") && savedButton.Key.Equals("ION Diag Utility - " + ionDiagUtilityVersion))
                    {
                        mw.LogText("Running process for " + savedButton.Key + " at executable path : " + savedButton.Value);

                        executablePath = savedButton.Value;
                        if (File.Exists(executablePath))
                        {
                            ProcessStartInfo startInfo = new ProcessStartInfo(executablePath);
                            startInfo.WorkingDirectory = Path.GetDirectoryName(executablePath);
                            Process process = new Process { StartInfo = startInfo };

                            process.Start();
                        }
                        else
                        {
                            MessageBox.Show("Executable not found on this machine", savedButton.Key, MessageBoxButton.OK);
                            mw.LogError($"Executable for {savedButton.Key} was not on this machine.");
                        }
                    }
                }
            }
        }

        // Pulls the calibration values into the json file and reloads the tab
        private void CalibrationProcess_Exited(object? sender, EventArgs e)
        {

            // Exited is raised off the UI thread, so the reload is queued on this control's
            // dispatcher. Values are pulled from the tool's config into displayData, saved, and
            // the page is reloaded from the saved JSON, in that order, so the page shows what was
            // pulled.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    mw.LogText("Saving values from calibration software to json file.");
                    mw.displayData = mw.configFileHelper.PullFromConfigFile(mw.displayData);
                    mw.displayData.SaveToJSON("Tracking-CalibrationProcess_Exited", mw.logger);
                    mw.LoadFromJsonFile("Tracking-CalibrationProcess_Exited", PageType.Tracking);
                }
            ));
        }

        /// <summary>
        /// Any toggle change is logged and saved; the toggle itself must be the sender.
        /// </summary>
        private void toggle_Toggled(object sender, RoutedEventArgs e)
        {
            MainComponentTemplate? toggleButton = sender as MainComponentTemplate;

            if (toggleButton != null)
            {
                mw.LogText($"Toggle: {toggleButton.Name} has been toggled.");
                SaveChangesToJsonFile(nameof(toggle_Toggled));
            }
        }

        
        /// <summary>
        /// Enter commits the typed value, saves and collapses the editing boxes. In the dual case
        /// the cancel flag is not checked. In the single case a cancelled edit keeps the old label
        /// but still saves and collapses.
        /// </summary>
        private void TextboxKeyDown(object sender, KeyEventArgs e)
        {
            var mainComponentTemplate = sender as MainComponentTemplate;

            if (e.Key == Key.Return)
            {
                if (mainComponentTemplate.IsDualTextbox)
                {
                    if (mainComponentTemplate.dualTextbox.IsVisible)
                    {
                        mainComponentTemplate.LabelContent = this.ParseDouble(mainComponentTemplate.firstValueTextbox.Text).ToString() + "\"x " +
                            this.ParseDouble(mainComponentTemplate.secondValueTextbox.Text).ToString() + "\"";
                    }
                }
                else
                {
                    if (mainComponentTemplate.OperationCanceled == false)
                    {
                        if (mainComponentTemplate.textbox.IsVisible)
                        {
                            mainComponentTemplate.LabelContent = this.ParseDouble(mainComponentTemplate.textbox.Text).ToString() + "\"";
                        }
                    }
                }

                SaveChangesToJsonFile("TextboxKeyDown");
                mainComponentTemplate.CollapseTextboxes();
            }
        }

        #endregion Private Methods

        #region Public Methods

        // Sets the GUI into tracking mode that uses K.I.T..
        // Used by other classes when sim size is selected and kit studio is selected
        public void SetToKitTrackingMode(bool isKitTracking)
        {
            // Kit mode sets tracking type and interface to the kit values and selects the first
            // tracking system, then locks all three and switches the ION camera off. Setting the
            // type raises TrackingType_CB_SelectionChanged, whose default branch re-enables
            // interface and system, so the disabling lines must come after the selections.
            if (isKitTracking)
            {
                trackingType_CB.comboBox.SelectedValue = "K.I.T.";
                interface_CB.comboBox.SelectedValue = "K.I.T.";
                trackingSys_CB.comboBox.SelectedIndex = 0;

                trackingType_CB.comboBox.IsEnabled = false;
                interface_CB.comboBox.IsEnabled = false;
                trackingSys_CB.comboBox.IsEnabled = false;

                ionCamera_toggle.toggleSwitch.IsOn = false;
                ionCamera_toggle.IsEnabled = false;
            }
            else
            {
                // Leaving kit mode unlocks the three lists and turns the ION camera toggle back on
                // and enables it, whatever its state was before kit mode.
                trackingType_CB.comboBox.IsEnabled = true;
                interface_CB.comboBox.IsEnabled = true;
                trackingSys_CB.comboBox.IsEnabled = true;

                ionCamera_toggle.toggleSwitch.IsOn = true;
                ionCamera_toggle.IsEnabled = true;
            }
        }

        #endregion Public Methods
    }
}
