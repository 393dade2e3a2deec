/*
 * Holds one simulator installation record as bindable properties and writes it to a JSON file.
 * Most setters store the value and then call OnPropertyChanged, which raises PropertyChanged so
 * bound controls refresh. Several setters turn null or empty input into placeholders. Several
 * getters build or translate their result from other fields instead of returning their own stored
 * value. SaveToJSON serializes the whole object with Newtonsoft.Json, so the file holds whatever
 * the getters return at that moment, and it overwrites the path held in cynoToSavedData.
 */
using CynoTo.Handlers;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace CynoTo.Containers
{
    public class DisplayData : INotifyPropertyChanged
    {
        #region Private Variables
        /// <summary>
        /// Newtonsoft.Json serializes public members by default, so these private fields reach the
        /// JSON only through the public properties that wrap them.
        /// </summary>
        private string customerName;
        private string salesForceID;
        private string teamviewerID;
        private int simID;
        private string simModel;
        private string computer;
        private string projector;
        private string simName;
        private string ionVersionInOverview;
        private string dspVersion;
        private string e6Version;
        private string productLine;
        private string simModelCB;
        private string simSizeCB;
        private double trackingWidth;
        private double trackingHeight;
        [JsonIgnore]
        private string trackingDimensions;
        private bool ionCamera;
        private string ionVersion;
        private double ionOffset;
        private double teeToScreen;
        private string puttingState;
        private double puttingAmount;
        private bool cataEnabled;
        private bool cataCheckerEnabled;
        private string ionOrientation;
        private string trackingType;
        private string interfaceValue;
        private string trackingSystem;
        private string scPackage;
        private double imageWidth;
        private double imageHeight;
        private string imageDimensions;
        private double frameSpacing;
        private string dspConfigFile;
        private string e6SimID;
        private string generalSimName;
        private string simSizeVersionCB;
        private string projectorBrand;
        private string projectorModel;
        #endregion
        #region Public Variables
        public string CustomerName
        {
            get { return customerName; }
            set
            {
                // Null or empty input is stored as "-", so after any assignment the getter never
                // returns null. Before the first assignment it still returns null.
                if (string.IsNullOrEmpty(value))
                {
                    customerName = "-";
                }
                else { customerName = value; }
                OnPropertyChanged();
            }
        }
        public string SalesForceID
        {
            get { return salesForceID; }
            set
            {
                // This field uses "0" rather than "-" as its placeholder for null or empty input.
                if (string.IsNullOrEmpty(value))
                {
                    salesForceID = "0";
                }
                else { salesForceID = value; }
                OnPropertyChanged();
            }
        }
        public string TeamviewerID
        {
            get { return teamviewerID; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    teamviewerID = "-";
                }
                else { teamviewerID = value; }
                OnPropertyChanged();
            }
        }
        public int SimID
        {
            get { return simID; }
            set
            {
                simID = value;
                OnPropertyChanged();
            }
        }
        public string SimModel
        {
            get
            {
                // The result is derived whenever both combo values are set: with SimModelCB "A"
                // and SimSizeCB "B" it returns "A-B", unless productLine is "Custom", which gives
                // "Custom". The stored simModel is returned only while either combo value is null.
                if (SimModelCB != null && SimSizeCB != null)
                {
                    if (productLine == "Custom")
                    { return "Custom"; }
                    else
                    {
                        return SimModelCB.ToString() + "-" + SimSizeCB.ToString();
                    }
                }
                else
                { return simModel; }
            }
            // Assigning here changes what the getter returns only while SimModelCB or SimSizeCB is
            // null.
            set { simModel = value; OnPropertyChanged(); }
        }
        public string Computer
        {
            get { return computer; }
            set { computer = value; OnPropertyChanged(); }
        }
        public string Projector
        {
            get
            {
                if (projector != null)
                {
                    // When the stored projector text equals the model, the brand is put in front.
                    // With projector "M1", projectorModel "M1" and projectorBrand "B" the getter
                    // returns "B M1". Any other value, including null, is returned as stored.
                    if (projector.Equals(projectorModel))
                    {
                        return projectorBrand + " " + projectorModel;
                    }
                    else
                    {
                        return projector;
                    }
                }
                else
                {
                    return projector;
                }
            }
            set { projector = value; OnPropertyChanged(); }
        }
        public string SimName
        {
            get { return simName; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    simName = "-";
                }
                else { simName = value; }
                OnPropertyChanged();
            }
        }
        public string IonVersionInOverview
        {
            get { return ionVersionInOverview; }
            set { ionVersionInOverview = value; OnPropertyChanged(); }
        }
        public string DSPVersion
        {
            get { return dspVersion; }
            set { dspVersion = value; OnPropertyChanged(); }
        }
        public string E6Version
        {
            get { return e6Version; }
            set { e6Version = value; OnPropertyChanged(); }
        }
        public string ProductLine
        {
            get { return productLine; }
            set
            {
                productLine = value;
                // Choosing "Custom" also writes both combo fields directly, so SimModel then
                // returns "Custom".
                if (value == "Custom")
                {
                    simModelCB = "Custom";
                    simSizeCB = "Custom";
                }
                OnPropertyChanged();
            }
        }
        public string SimModelCB
        {
            get { return simModelCB; }
            set { simModelCB = value; OnPropertyChanged(); }
        }
        public string SimSizeCB
        {
            get { return simSizeCB; }
            set { simSizeCB = value; OnPropertyChanged(); }
        }
        public double TrackingWidth
        {
            get { return trackingWidth; }
            set { trackingWidth = value; OnPropertyChanged(); }
        }
        public double TrackingHeight
        {
            get { return trackingHeight; }
            set { trackingHeight = value; OnPropertyChanged(); }
        }
        [JsonIgnore]
        public string TrackingDimensions
        {
            // Built from width and height on every read. Width 120 and height 90 give 120"x 90".
            // The property is excluded from the JSON.
            get { return trackingWidth + "\"x " + trackingHeight + "\""; }
            set { trackingDimensions = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Plain auto-properties like these raise no change event, but they are still serialized.
        /// </summary>
        public double XAdjustment { get; set; }
        public double YAdjustment { get; set; }
        public bool IonCamera
        {
            get { return ionCamera; }
            set { ionCamera = value; OnPropertyChanged(); }
        }
        public string IonVersion
        {
            get { return ionVersion; }
            set
            {
                // Version numbers are rewritten to labels, so "2.5" is stored as "ION2.5". Any
                // value not listed below is stored as given.
                switch (value)
                {
                    case "1.0":
                        ionVersion = "ION1";
                        break;
                    case "2.0":
                        ionVersion = "ION2";
                        break;
                    case "2.5":
                        ionVersion = "ION2.5";
                        break;
                    case "3.0":
                        ionVersion = "ION3";
                        break;
                    case "None":
                        // The check uses the TrackingType getter, which maps "K.I.T." to
                        // "LaunchMonitor". For "None" with any other tracking type, ionVersion
                        // keeps its previous value.
                        if (this.TrackingType== "LaunchMonitor")
                        {
                            ionVersion = "LaunchMonitor";
                        }
                        break;
                    default:
                        ionVersion = value;
                        break;
                }
                OnPropertyChanged();
            }
        }
        public double IonOffset
        {
            get { return ionOffset; }
            set { ionOffset = value; OnPropertyChanged(); }
        }
        public double TeeToScreen
        {
            get { return teeToScreen; }
            set { teeToScreen = value; OnPropertyChanged(); }
        }
        public string PuttingState
        {
            get { return puttingState; }
            set { puttingState = value; OnPropertyChanged(); }
        }
        public double PuttingAmount
        {
            get { return puttingAmount; }
            set { puttingAmount = value; OnPropertyChanged(); }
        }
        public bool CataEnabled
        {
            get { return cataEnabled; }
            set { cataEnabled = value; OnPropertyChanged(); }
        }
        public bool CataCheckerEnabled
        {
            get { return cataCheckerEnabled; }
            set { cataCheckerEnabled = value; OnPropertyChanged(); }
        }
        public string IonOrientation
        {
            get { return ionOrientation; }
            set { ionOrientation = value; OnPropertyChanged(); }
        }
        public bool Centermount { get; set; }
        public string TrackingType
        {
            get
            {
                // The getter translates legacy labels: "Gen3 Linescan" and "-" both read as
                // "G3LS", and "K.I.T." reads as "LaunchMonitor". Because serialization goes
                // through the getter, the translated label is what gets saved.
                if (trackingType == "Gen3 Linescan" || trackingType == "-")
                {
                    return "G3LS";
                }
                if (trackingType == "K.I.T.")
                {
                    return "LaunchMonitor";
                }
                return trackingType;
            }
            set { trackingType = value; OnPropertyChanged(); }
        }
        public string Interface
        {
            get
            {
                // Only "K.I.T." is translated. Every other interface value, including null, passes
                // through unchanged.
                if (interfaceValue == "K.I.T.")
                {
                    return "LaunchMonitor";
                }
                return interfaceValue;
            }
            set { interfaceValue = value; OnPropertyChanged(); }
        }
        public string TrackingSystem { get => trackingSystem; set { trackingSystem = value; OnPropertyChanged(); } }
        public string SCpackage { get => scPackage; set { scPackage = value; OnPropertyChanged(); } }
        public double ImageWidth { get => imageWidth; set { imageWidth = value; OnPropertyChanged(); } }
        public double ImageHeight { get => imageHeight; set { imageHeight = value; OnPropertyChanged(); } }
        [JsonIgnore]
        public string ImageDimensions
        {
            // Computed from imageWidth and imageHeight in the same form as TrackingDimensions. The
            // value passed to the setter never affects the getter.
            get => imageWidth + "\"x " + imageHeight + "\"";
            set { OnPropertyChanged(); imageDimensions = value; }
        }
        public double FrameSpacing { get => frameSpacing; set { frameSpacing = value; OnPropertyChanged(); } }
        public string DspConfigFile
        {
            get => dspConfigFile;
            set
            {
                // Null is stored as an empty string, so the getter returns null only before any
                // assignment.
                if (value == null)
                {
                    dspConfigFile = string.Empty;
                }
                else
                {
                    dspConfigFile = value;
                }
            }
        }
        public string E6SimID { get => e6SimID; set { e6SimID = value; OnPropertyChanged(); } }
        public string GeneralSimName { get => generalSimName; set { generalSimName = value; OnPropertyChanged(); } }
        public string SimSizeVersionCB { get => simSizeVersionCB; set { simSizeVersionCB = value; OnPropertyChanged(); } }
        /// <summary>
        /// These two setters raise the change event for Projector, because the Projector getter
        /// combines brand and model.
        /// </summary>
        public string ProjectorBrand { get => projectorBrand; set { projectorBrand = value; OnPropertyChanged(nameof(Projector)); } }
        public string ProjectorModel { get => projectorModel; set { projectorModel = value; OnPropertyChanged(nameof(Projector)); } }
        public bool UseFsCore { get; set; }
        public double IonHeight { get; set; }
        public string ShowdownVersion { get; set; }
        public string CynoToVersion { get; set; }
        public string LasershotVers { get; set; }
        public string ComputerOther { get; set; }
        public string ProjectorOther { get; set; }
        public string SiteCode { get; set; }
        public string SystemLicense { get; set; }
        public string GameLicense { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Starts as null. Because nulls are ignored on save, it is left out of the JSON until it
        /// is given a value.
        /// </summary>
        public string FileContents { get; set; } = null;
        public string TechLogEntry { get; set; }
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so a bare call from a setter
        /// reports that property. The null-conditional invoke does nothing when no handler is
        /// attached.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public void SaveToJSON(string callingSource, TextLogger log)
        {
            // Records which caller asked for the save before writing anything. The true argument
            // is passed to TextLogger as given.
            log.LogText("~~ SaveToJson called from " + callingSource + ".", true);
            // Indented output with NullValueHandling.Ignore: properties whose value is null are
            // left out of the file rather than written as null. Members marked JsonIgnore are
            // skipped.
            var saveData = JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            // WriteAllText replaces any existing file in full, in a folder created when missing.
            Directory.CreateDirectory(Path.GetDirectoryName(cynoToSavedData));
            File.WriteAllText(cynoToSavedData, saveData);
        }
        [JsonIgnore]
        public string cynoToSavedData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\EltaZa\Sim Settings\cynoToSavedData.json";
    }
}
