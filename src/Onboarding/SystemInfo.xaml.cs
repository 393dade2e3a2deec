/*
 * Onboarding page for simulator hardware, built from six chained combo boxes. Choosing a product
 * line loads its models from LocalDBHandler, choosing a model loads its sizes, and the tracking
 * type sets or locks the interface and tracking system. Data is taken from a selected item by
 * splitting its ToString text on punctuation and reading tokens at fixed indexes. On each lost
 * focus the selections are copied into fts.displayData, calibration defaults are taken from the
 * chosen size, then the legacy files are updated and the JSON is saved. The Custom and K.I.T.
 * Studio product lines lock the boxes that depend on them.
 */
using CynoTo.Containers;
using CynoTo.Handlers;
using CynoTo.Resources.CustomControls;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace CynoTo.Onboarding
{
	/// <summary>
	/// Interaction logic for SystemInfo.xaml
	/// </summary>
	public partial class SystemInfo : UserControl
	{
		#region Variables
		public string cynoToSavedData = System.Environment.GetFolderPath(
				System.Environment.SpecialFolder.CommonApplicationData)
				+ @"\EltaZa\Sim Settings\cynoToSavedData.json";
		FirstTimeSetup fts;
		private bool isSubmittable;

		#endregion


		#region Constructor, Getters and Setters
		public SystemInfo(FirstTimeSetup firstTimeSetup)
		{
			InitializeComponent();
			PopulateComboboxes();

			fts = firstTimeSetup;
		}

		/// <summary>
		/// True only when all six boxes show non-empty text.
		/// </summary>
		public bool IsSubmittable
		{
			get
			{
				if (string.IsNullOrEmpty(productLine_CB.Text) ||
					string.IsNullOrEmpty(simulatorModel_CB.Text) ||
					string.IsNullOrEmpty(simulatorSize_CB.Text) ||
					string.IsNullOrEmpty(trackingType_CB.Text) ||
					string.IsNullOrEmpty(interface_CB.Text) ||
					string.IsNullOrEmpty(trackingSystem_CB.Text))
				{
					return false;
				}
				return true;
			}
			set => isSubmittable = value;
		}

		private ComboboxItems comboboxItems { get; } = new ComboboxItems();
		private LocalDBHandler LocalDBHandler { get; } = new LocalDBHandler();
		#endregion


		#region GUI Functions

		private void OnLostFocus(object sender, RoutedEventArgs e)
		{
			SaveChangesToJSONFile();
		}

		private void PopulateComboboxes()
		{
			// Dictionary used for combobox setValue and itemSource checks
			Dictionary<string, ProductLineDBModel> productHash = LocalDBHandler.GetProductLines();

			// List used for combobox itemSource checks
			List<ProductLineDBModel> productList = LocalDBHandler.GetProductLinesList();

			// List used for combobox default items
			List<string> customList = new List<string> { "-" };

			comboboxItems.SetItems();

			// The items are dictionary entries, whose ToString text has the form "[key, value]".
			// ProductLine_CB_SelectionChanged splits that text.
			productLine_CB.ItemsSource = productHash;
			// Model and size show only a "-" placeholder until a product line is chosen.
			simulatorModel_CB.ItemsSource = customList;
			simulatorSize_CB.ItemsSource = customList;
			trackingType_CB.ItemsSource = productList;
			interface_CB.ItemsSource = comboboxItems.Interface;
			trackingSystem_CB.ItemsSource = comboboxItems.TrackingSystem;
		}

		private void ProductLine_CB_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// split LineHash string into a short string array
			char[] symbols = { '[', '{', '"', ':', '"', '}', ',',']' };
			// Splitting removes brackets, braces, quotes, colons and commas. Token 3 is converted
			// to an int and passed to GetSimModelsList, and token 7 is used as the tracking type.
			// Both indexes depend on the exact layout of the item's text.
			string[] LineHashArray = productLine_CB.SelectedItem.ToString().Split(symbols, System.StringSplitOptions.RemoveEmptyEntries);

			// Hardcoded custom value
			List<string> modelSizeCustomList = new List<string> { "Custom" };

			System.Console.WriteLine("product line model value : " + productLine_CB.SelectedValue.ToString());
			// Dependent boxes are unlocked first so that a line chosen after K.I.T. Studio does
			// not stay locked.
			SetToKitMode(false);

			if (productLine_CB.SelectedValue != null)
			{
				// if the selected product line is Custom
				if (productLine_CB.SelectedValue.ToString() == "Custom")
				{
					// For Custom, both model and size show a single preselected "Custom" entry and
					// are disabled.
					simulatorModel_CB.DisplayMemberPath = "";
					simulatorModel_CB.ItemsSource = modelSizeCustomList;
					simulatorModel_CB.SelectedIndex = 0;
					simulatorModel_CB.IsEnabled = false;

					simulatorSize_CB.DisplayMemberPath = "";
					simulatorSize_CB.ItemsSource = modelSizeCustomList;
					simulatorSize_CB.SelectedIndex = 0;
					simulatorSize_CB.IsEnabled = false;
					fts.displayData.DspConfigFile = "None";

				}
				else
				{
					simulatorModel_CB.DisplayMemberPath = "Model";
					simulatorModel_CB.IsEnabled = true;
					simulatorModel_CB.ItemsSource = LocalDBHandler.GetSimModelsList(System.Convert.ToInt32(LineHashArray[3]));
					// Clearing the model fires its handler with a null value, so the size box
					// stays disabled until a real model is picked.
					simulatorModel_CB.SelectedIndex = -1;

					simulatorSize_CB.DisplayMemberPath = "";
					simulatorSize_CB.IsEnabled = false;
					simulatorSize_CB.SelectedIndex = -1;

					if (productLine_CB.SelectedValue.ToString() == "K.I.T. Studio")
					{
						// K.I.T. Studio locks tracking to K.I.T. Any other line takes its tracking
						// type from token 7.
						SetToKitMode(true);
					}
					else
					{
						trackingType_CB.SelectedValue = LineHashArray[7];
					}
				}
			}

		}

		private void SaveChangesToJSONFile()
		{
			// Order matters: displayData is filled and the defaults are derived before the legacy
			// files are written and the JSON is saved.
			fts.displayData.ProductLine = productLine_CB.Text;
			if (simulatorModel_CB.SelectedValue != null)
			{
				fts.displayData.SimModelCB = simulatorModel_CB.SelectedValue.ToString();
			}
			// SetDefaultValues is called on both paths, but it only acts when a size is selected.
			if (simulatorSize_CB.SelectedValue != null)
			{
				fts.displayData.SimSizeCB = simulatorSize_CB.SelectedValue.ToString();
				SetDefaultValues();
			}
			else
			{
				SetDefaultValues();
			}
			fts.displayData.TrackingType = trackingType_CB.Text;
			fts.displayData.Interface = interface_CB.Text;
			fts.displayData.TrackingSystem = trackingSystem_CB.Text;

			fts.legacyFileHelper.UpdateLegacyFiles(fts.displayData);
			fts.displayData.SaveToJSON("SystemInfo-SaveChangesToJSONFile", fts.logger);
		}

		/// <summary>
		/// For Custom, calibration values are zeroed and features are switched off. Otherwise they
		/// are parsed from the text of the selected size item.
		/// </summary>
		private void SetDefaultValues()
		{
			// split ModelHash string into a short string array
			char[] symbols = { '{', '"', ':', '"', '}', ',' };

			if (simulatorSize_CB.SelectedItem != null)
			{
				// if the selected product line is Custom
				if (productLine_CB.SelectedValue.ToString() == "Custom")
				{
					fts.displayData.DspConfigFile = "None";
					fts.displayData.TrackingWidth = 0;
					fts.displayData.TrackingHeight = 0;
					fts.displayData.ImageWidth = 0;
					fts.displayData.ImageHeight = 0;
					fts.displayData.FrameSpacing = 0;
					fts.displayData.TeeToScreen = 0;
					fts.displayData.IonOffset = 0;
					fts.displayData.IonOrientation = "Center";
					fts.displayData.IonVersion = "None";
					fts.displayData.PuttingState = "Off";
					fts.displayData.CataEnabled = false;
					fts.displayData.CataCheckerEnabled = false;

				}
				else
				{
					
					// Odd tokens from 9 to 23 hold the values that follow their key names.
					// Invariant culture makes "12.5" parse the same way in every locale.
					string[] ModelHashArray = simulatorSize_CB.SelectedItem.ToString().Split(symbols, System.StringSplitOptions.RemoveEmptyEntries);

					fts.displayData.TrackingWidth = double.Parse(ModelHashArray[9], CultureInfo.InvariantCulture);
					fts.displayData.TrackingHeight = double.Parse(ModelHashArray[11], CultureInfo.InvariantCulture);
					fts.displayData.ImageWidth = double.Parse(ModelHashArray[13], CultureInfo.InvariantCulture);
					fts.displayData.ImageHeight = double.Parse(ModelHashArray[15], CultureInfo.InvariantCulture);
					fts.displayData.FrameSpacing = double.Parse(ModelHashArray[17], CultureInfo.InvariantCulture);
					// Token 19 equal to "true" means Center, and any other text means Single
					// offset.
					if(ModelHashArray[19] == "true")
					{
						fts.displayData.IonOrientation = "Center";
					}
					else { fts.displayData.IonOrientation = "Single offset"; }
					fts.displayData.TeeToScreen = double.Parse(ModelHashArray[21], CultureInfo.InvariantCulture);
					fts.displayData.IonOffset = double.Parse(ModelHashArray[23], CultureInfo.InvariantCulture);
					// The token after "DSPConfigFile" becomes the config file. If that token is
					// "DSPConfigFileLegacy" instead, the value is taken as missing and stored as
					// "None".
					for(int i = 0; i < ModelHashArray.Length; i++)
					{
						if (ModelHashArray[i] == "DSPConfigFile")
						{
							if (ModelHashArray[i + 1]  != "DSPConfigFileLegacy")
							{
								fts.displayData.DspConfigFile = ModelHashArray[i + 1];
							}
							else
							{
								fts.displayData.DspConfigFile = "None";
							}
						}
					}

					// A non-custom size always resets putting, ion version and both cata flags.
					fts.displayData.PuttingState = "Off";
					fts.displayData.IonVersion = "None";
					fts.displayData.CataEnabled = false;
					fts.displayData.CataCheckerEnabled = false;

				}
			}



		}

		private void SimulatorModel_CB_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// A null selection, for example after the model is cleared, leaves the size box
			// untouched.
			if (simulatorModel_CB.SelectedValue != null)
			{
				simulatorSize_CB.IsEnabled = true;
				simulatorSize_CB.DisplayMemberPath = "ModelSize";
				simulatorSize_CB.ItemsSource = LocalDBHandler.GetSimSizeList(simulatorModel_CB.SelectedValue.ToString());
				simulatorSize_CB.SelectedIndex = -1;
			}
		}

		private void TrackingType_CB_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// The null-conditional sends an empty selection to default, which changes nothing.
			switch (trackingType_CB.SelectedValue?.ToString())
			{
				case "G3LS":
					{
						// G3LS forces the "g3ls" interface and no tracking system, and locks both
						// boxes.
						interface_CB.SelectedValue = "g3ls";
						interface_CB.IsEnabled = false;
						trackingSystem_CB.SelectedValue = "None";
						trackingSystem_CB.IsEnabled = false;
						break;
					}

				case "IR Tracks":
					{
						// IR Tracks unlocks both boxes without changing what they show.
						trackingSystem_CB.IsEnabled = true;
						interface_CB.IsEnabled = true;
						break;
					}

				case "Linescan":
					{
						// Linescan forces the "Hub" interface and no tracking system, and locks
						// both boxes.
						interface_CB.SelectedValue = "Hub";
						interface_CB.IsEnabled = false;
						trackingSystem_CB.SelectedValue = "None";
						trackingSystem_CB.IsEnabled = false;
						break;
					}

				default:
					{
						break;
					}

			}


		}
		/// <summary>
		/// True locks tracking type, interface and tracking system to K.I.T./None. False only
		/// re-enables the three boxes and leaves their values as they are.
		/// </summary>
		private void SetToKitMode(bool isKitMode)
		{
			if (isKitMode)
			{
				trackingType_CB.SelectedValue = "K.I.T.";
				trackingType_CB.IsEnabled = false;
				interface_CB.SelectedValue = "K.I.T.";
				interface_CB.IsEnabled = false;
				trackingSystem_CB.SelectedValue = "None";
				trackingSystem_CB.IsEnabled = false;
			}
			else
			{
				trackingType_CB.IsEnabled = true;
				interface_CB.IsEnabled = true;
				trackingSystem_CB.IsEnabled = true;
			}

		}
		#endregion

	}
}
