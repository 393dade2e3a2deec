/*
 * Keeps the configuration files of several golf and multi-sport simulator programs in step with
 * one set of display settings. The constructor looks for each file under the system drive or the
 * user's LocalLow folder. It loads the ones that exist into IniFile or XmlDocument objects,
 * creates or restores a few from defaults, and logs the missing ones. UpdateLegacyFiles then
 * passes one DisplayData through each per-file update method, and each method writes only to the
 * objects that were loaded. License strings take a separate path through UpdateMultisportLicense.
 */
using CynoTo.Containers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace CynoTo.Handlers
{
    public class LegacyFileHelper
    {

        /// <summary>
        /// Root of the drive holding the Windows system folder, such as "C:\"; every ProgramData
        /// path below is built from it. It and localLowGUID are static, so both are set before the
        /// instance path fields that use them are evaluated.
        /// </summary>
        private static string sysDrive = Path.GetPathRoot(Environment.SystemDirectory);

        // Known folder id for LocalLow
        private static Guid localLowGUID = new Guid("A520A1A4-1780-4FF6-BD18-167343C5AF16");

        // File paths
        private string fsgSettingsPath = Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\BriteTix Golf\Sim Settings\fsg_sim_settings.ini"));
        /// <summary>
        /// Resolved once per instance through the shell; if the lookup fails the folder part is
        /// empty and the path starts with the backslash, which the constructor's File.Exists check
        /// then tests as it stands.
        /// </summary>
        private string fsGolfConfigPath = GetLocalLowDirectory() + @"\BriteTix\FS Golf\FSGolf_config.ini";
        private string fsgTrackMasterPath = Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\BriteTix Golf\Sim Settings\Ion_vDLL\local_fsg_config.ini"));
        /// <summary>
        /// Relative path, so it resolves against the process's current working directory; it is the
        /// source copied to any missing SimParams.ini location whose row is flagged "True".
        /// </summary>
        private string simParamsBackupPath = "Backups\\SimParams.ini";
        /// <summary>
        /// Each row is a SimParams.ini location and a flag: "True" means the constructor recreates
        /// the file from the backup when it is missing, and "False" means a missing file is simply
        /// left out.
        /// </summary>
        private string[,] simParamsPaths = new string[,]
        {
            { Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\BriteTix Golf\Pro Studio\SimParams.ini")), "True" },
            { Path.GetFullPath(Path.Combine(sysDrive, @"FSG\Pro Studio\SimParams.ini")), "True" },
            { Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\BriteTix Golf\Showdown Golf\SimParams.ini")), "False" },
            { Path.GetFullPath(Path.Combine(sysDrive, @"FSG\Showdown Golf\SimParams.ini")), "False" },
            { Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\BriteTix Golf\Jallevia\SimParams.ini")), "True" }
        };
        private string dspXMLPath = Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\BriteTix Golf\Sim Settings\DSP.xml"));
        /// <summary>
        /// Candidate E6 locations; only those found at construction are loaded, and their paths are
        /// kept in e6XMLPathsExisting.
        /// </summary>
        private string[] e6XMLPaths = new string[]
        {
            Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\BriteTix Golf\E6_1.6\Britetix.xml")),
            Path.GetFullPath(Path.Combine(sysDrive, @"FSG\E6\Britetix.xml")),
            Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\BriteTix Golf\E6\Britetix.xml")),
            Path.GetFullPath(Path.Combine(sysDrive, @"FSG\E6_1.6\Britetix.xml"))
        };
        private string e6TwoGSSPath = Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\TruGolf\E6_2\Resource\BriteTix.xmle"));
        private string e6TwoPw = "<E6_TWO_PASSWORD>";
        /// <summary>
        /// Loaded as XML despite its extension; UpdateVssConfig edits its fsgonly flag.
        /// </summary>
        private string vssPath = Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\Visual Sports\gameconsole.vss"));
        /// <summary>
        /// Whether this file exists at construction decides whether multisportLegacyLicense gets
        /// its game table.
        /// </summary>
        private string msLegacyPath = Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\Visual Sports\lic.ini"));

        // File objects
        private TextLogger log;
        /// <summary>
        /// Never null after construction, because the constructor creates an empty file when this
        /// one is missing.
        /// </summary>
        private IniFile fsgSettingsIni;
        /// <summary>
        /// Null when the file was absent at construction; the update methods check for null before
        /// writing.
        /// </summary>
        private IniFile fsGolfConfigIni;
        private IniFile fsgTrackMasterIni;
        /// <summary>
        /// One entry per SimParams.ini that either existed or was restored from the backup.
        /// </summary>
        private List<IniFile> simParamsINIs;
        private XmlDocument dspXML;
        /// <summary>
        /// Parallel to e6XMLs: the document at index i is saved back to the path at the same index.
        /// </summary>
        private List<string> e6XMLPathsExisting;
        private List<XmlDocument> e6XMLs;
        private XmlDocument vssXml;

        // Multi-Sport license file
        private IniFile msLicenseIni;
        /// <summary>
        /// Columns are name, game id, active, show-in-tool and store flags, in the order
        /// MSLicense.SetGames reads them. The first row is a header and is passed along with the
        /// game rows. SetGames turns the flags into booleans by exact string comparison.
        /// </summary>
        private string[,] msGames = new string[,]
        {
            { "Name", "GameID", "Active", "ShowInTool", "StStoreInXMLoreInXML" },
            { "e6_golf_1.6", "-1", "TRUE", "Yes", "Yes" },
            { "rugby", "-2.09591E+18", "TRUE", "Yes", "Yes" },
            { "soccer", "6.6769E+18", "TRUE", "Yes", "Yes" },
            { "qbc_64", "-5.95158E+18", "TRUE", "", "Yes" },
            { "soccer_64", "6.6769E+18", "TRUE", "", "Yes" },
            { "baseball", "4.77582E+18", "TRUE", "Yes", "Yes" },
            { "homerunderby", "4.9206E+18", "TRUE", "Yes", "Yes" },
            { "basketball", "8.51102E+18", "TRUE", "Yes", "Yes" },
            { "bocce", "8.61162E+18", "TRUE", "Yes", "Yes" },
            { "carniville", "-3.80844E+18", "TRUE", "Yes", "Yes" },
            { "cricket", "-8.61545E+18", "TRUE", "Yes", "Yes" },
            { "fgk", "5.8486E+18", "TRUE", "Yes", "Yes" },
            { "qbc", "-5.95158E+18", "TRUE", "Yes", "Yes" },
            { "hockey", "1.46659E+18", "TRUE", "Yes", "Yes" },
            { "lacross", "2.968E+18", "TRUE", "Yes", "Yes" },
            { "zombie", "4.1472E+18", "TRUE", "Yes", "Yes" },
            { "showdown", "-1", "TRUE", "", "Yes" },
            { "Range", "-1.72339E+18", "FALSE", "", "" },
            { "IHC", "4.49119E+18", "FALSE", "", "" },
            { "Destruction", "8.71165E+17", "FALSE", "", "" },
            { "e61.5", "-1", "FALSE", "", "" },
            { "WildGameHunt", "7.49897E+18", "TRUE", "Yes", "" },
            { "Shooters", "1.87871E+17", "TRUE", "Yes", "" }
        };
        /// <summary>
        /// Public so callers can query licensing; its games array is filled only when lic.ini
        /// exists at construction.
        /// </summary>
        public MSLicense multisportLegacyLicense = new MSLicense();

        // Attempt to locate Local LOW folder
        [DllImport("shell32.dll")]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr pszPath);
        

        // Constructor that pulls desired files
        public LegacyFileHelper(TextLogger log)
        {
            this.log = log;
            // This settings INI is the only file created when missing, along with its folder, so
            // UpdateFSGSimSettings always has a file to write to. File.Create returns an open
            // stream, which is closed at once so IniFile can use the file.
            if (!File.Exists(fsgSettingsPath))
            {
                log.LogText("INFO: Unable to locate '"+fsgSettingsPath+"'. Creating file.", true);
                Directory.CreateDirectory(Path.GetDirectoryName(fsgSettingsPath));
                File.Create(fsgSettingsPath).Close();
            }
            fsgSettingsIni = new IniFile(fsgSettingsPath);
            if (File.Exists(fsGolfConfigPath))
            {
                fsGolfConfigIni = new IniFile(fsGolfConfigPath);
            }else { log.LogText("INFO: missing config file '" + fsGolfConfigPath + "'.", true); }
            if (File.Exists(fsgTrackMasterPath))
            {
                fsgTrackMasterIni = new IniFile(fsgTrackMasterPath);
            }else { log.LogText("INFO: missing config file '" + fsgTrackMasterPath + "'.", true); }
            simParamsINIs = new List<IniFile>();
            // Rows are tried in order. An existing file is loaded, and a missing one flagged
            // "True" is copied from the backup, with its folder created, only when the backup
            // exists. Any other row is skipped without a log entry.
            for(int i = 0;i < simParamsPaths.GetLength(0); i++)
            {
                if (File.Exists(simParamsPaths[i,0]))
                {
                    simParamsINIs.Add(new IniFile(simParamsPaths[i, 0]));
                }else if(simParamsPaths[i,1] == "True" && File.Exists(simParamsBackupPath))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(simParamsPaths[i, 0]));
                    File.Copy(simParamsBackupPath, simParamsPaths[i, 0]);
                    simParamsINIs.Add(new IniFile(simParamsPaths[i,0]));
                }
            }
            // XmlDocument.Load throws on malformed XML, and nothing in the constructor catches it,
            // so such an exception leaves the constructor.
            if (File.Exists(dspXMLPath))
            {
                dspXML = new XmlDocument();
                dspXML.Load(dspXMLPath);
            }else { log.LogText("INFO: missing config file '" + dspXMLPath + "'.", true); }

            e6XMLs = new List<XmlDocument>();
            e6XMLPathsExisting = new List<string>();
            // Each E6 file that is found is loaded and its path recorded in the same step, which
            // keeps the two lists aligned by index.
            for(int i = 0;i < e6XMLPaths.Length; i++)
            {
                if (File.Exists(e6XMLPaths[i]))
                {
                    var e6Xml = new XmlDocument();
                    e6Xml.Load(e6XMLPaths[i]);
                    e6XMLs.Add(e6Xml);
                    e6XMLPathsExisting.Add(e6XMLPaths[i]);
                }else { log.LogText("INFO: missing config file '" + e6XMLPaths[i] + "'.", true); }
            }
            if (File.Exists(vssPath))
            {
                vssXml = new XmlDocument();
                vssXml.Load(vssPath);
            }else { log.LogText("INFO: missing config file '" + vssPath + "'.", true); }
            if (File.Exists(msLegacyPath))
            {
                multisportLegacyLicense.SetGames(msGames);
                msLicenseIni = new IniFile(msLegacyPath);
            }else { log.LogText("INFO: missing license file '" + msLegacyPath + "'.", true); }
        }

        // Updates all of the legacy files
        public void UpdateLegacyFiles(DisplayData data)
        {
            // Runs every file update in a fixed order; if one throws, the later ones do not run.
            // License data is not touched here.
            UpdateFSGSimSettings(data);
            UpdateFSGolfConfig(data);
            UpdateFSGTrackMaster(data);
            UpdateSimParams(data);
            UpdateDSPXML(data);
            UpdateE6Xml(data);
            UpdateVssConfig(data);
        }

        // Updates information for multi-sport licensing
        public void UpdateMultisportLicense(string systemLicense = "", string gamePermanentLicense = "", string gameTemporaryLicense = "") {
            // Nothing is written when lic.ini was missing at construction. A value of three
            // characters or fewer, including the default empty strings, is skipped, so a caller
            // can update any one of the three keys alone.
            if (this.msLicenseIni != null)
            {
                if (systemLicense.Length > 3){msLicenseIni.Write("lic", systemLicense, "parms");}
                if (gamePermanentLicense.Length > 3) { msLicenseIni.Write("Games license", gamePermanentLicense, "parms"); }
                if (gameTemporaryLicense.Length > 3) { msLicenseIni.Write("Games trial license", gameTemporaryLicense, "parms"); }
            }
        }

        // Updates the FSG sim settings based on the new settings
        // TrackingSize, SimModel, IonEnabled, CataEnabled, CataCheckerEnabled, IonOffset,
        // FrameSpacing, TrackingWidth, TrackingHeight, ImageWidth, ImageHeight, ScreenFrameToScreen, TeeFrameToScreenFrame, IonPuttingMode
        private void UpdateFSGSimSettings(DisplayData data)
        {
            if (fsgSettingsIni != null)
            {
                // Tracking Size, Sim Model and IonPuttingMode are written as the strings they
                // already are; the other values go through ToString, so booleans are stored as
                // "True" or "False".
                fsgSettingsIni.Write("Tracking Size", data.SimSizeCB, "FSG Sim Settings");
                fsgSettingsIni.Write("Sim Model", data.SimModel, "FSG Sim Settings");
                fsgSettingsIni.Write("Ion Enabled", data.IonCamera.ToString(), "FSG Sim Settings");
                // The two Swing Catalyst flags go to the "Extras" section; every other key goes to
                // "FSG Sim Settings".
                fsgSettingsIni.Write("SwingCatalyst", data.CataEnabled.ToString(), "Extras");
                fsgSettingsIni.Write("SwingCatalystPrompt", data.CataCheckerEnabled.ToString(), "Extras");
                fsgSettingsIni.Write("Centerline Offset", data.IonOffset.ToString(), "FSG Sim Settings");
                fsgSettingsIni.Write("Frame Spacing", data.FrameSpacing.ToString(), "FSG Sim Settings");
                fsgSettingsIni.Write("Tracking Width", data.TrackingWidth.ToString(), "FSG Sim Settings");
                fsgSettingsIni.Write("Tracking Height", data.TrackingHeight.ToString(), "FSG Sim Settings");
                fsgSettingsIni.Write("Image Width", data.ImageWidth.ToString(), "FSG Sim Settings");
                fsgSettingsIni.Write("Image Height", data.ImageHeight.ToString(), "FSG Sim Settings");
                // Fixed value, not taken from data.
                fsgSettingsIni.Write("ScreenFrameToScreen", "13.5", "FSG Sim Settings");
                // Reuses FrameSpacing, so this key and "Frame Spacing" hold the same value after
                // every update.
                fsgSettingsIni.Write("TeeFrameToScreenFrame", data.FrameSpacing.ToString(), "FSG Sim Settings");
                fsgSettingsIni.Write("IonPuttingMode", data.PuttingState, "FSG Sim Settings");
            }else{ log.LogText("ERROR: Failed to save values to 'fsg_sim_settings.ini', file is NULL.", true); }
        }

        // Updates the FS Golf config
        // SwingCatalystEnabled
        private void UpdateFSGolfConfig(DisplayData data)
        {
            if (fsGolfConfigIni != null)
            {
                // Stored as "1" or "0", not the "True"/"False" form the sim settings file uses for
                // the same flag.
                fsGolfConfigIni.Write("SwingCatalystEnabled", data.CataEnabled ? "1" : "0", "Swing Catalyst");
            }else { log.LogText("ERROR: Failed to save values for FSGolf_config.ini, file is NULL.", true); }
        }

        // Updates the FSG TrackMaster
        // dllName
        private void UpdateFSGTrackMaster(DisplayData data)
        {
            if (fsgTrackMasterIni != null)
            {
                // The tracking systems "Sport" and "Linescan" select the line-scan library; any
                // other value, null included, selects fsglib.dll.
                fsgTrackMasterIni.Write("dllname", data.TrackingSystem == "Sport" || data.TrackingSystem == "Linescan" ? "fsglibLinescan.dll" : "fsglib.dll", "FSGTrackMaster");
            }
            else { log.LogText("ERROR: Failed to save values for 'local_fsg_config.ini', file is NULL", true); }
        }

        // Updates the simulation parameters for the games
        // width, height, distanceToScreenFrom Tees, offsetBallFromTargetLine, ShotDetector 
        private void UpdateSimParams(DisplayData data)
        {
            // Writes the same five values to each loaded SimParams.ini. No missing-file message is
            // logged here, because an empty list just does nothing.
            for (int i = 0; i < simParamsINIs.Count; i++)
            {
                IniFile sim = simParamsINIs[i];
                sim.Write("SimWidth", data.TrackingWidth.ToString(), "SimParameters");
                sim.Write("SimHeight", data.TrackingHeight.ToString(), "SimParameters");
                sim.Write("SimDistanceToHittingArea", data.TeeToScreen.ToString(), "SimParameters");
                sim.Write("SimTargetLineOffset", data.IonOffset.ToString(), "SimParameters");
                // Fixed input-source value, written whatever data holds.
                sim.Write("ShotDetector", "FSG_INPUT_MONITOR", "SimParameters");
            }
        }

        // Updates the DSP.xml
        // AsyncPort, Configuration, ControlPort, DspPort, Payload, Server, SizeName, SyncPort, EnableLog, UploadPayload, SendBounceBack
        private void UpdateDSPXML(DisplayData data)
        {
            if(dspXML != null)
            {
                // Runs only for a config name that contains an underscore; otherwise DSP.xml is
                // left unchanged.
                if(data.DspConfigFile != null && data.DspConfigFile.Contains('_') && data.DspConfigFile != "Sport") // Don't update if there is nothing here
                {
                    // Built on a fixed C: drive rather than sysDrive; for example, "AB_CDE" gives
                    // C:\FSG\Tools\Custom\AB_CDE\AB_CDE.yaml.
                    var dspyaml = @"C:\FSG\Tools\Custom\" + data.DspConfigFile + @"\" + data.DspConfigFile + ".yaml";
                    var sizename = "";
                    var counter = 0;
                    var amt = 3; // 3 for default is here for consideration of putting gen 2 in yaml names
                    // Builds SizeName from the leading non-underscore characters: three of them
                    // normally, four once a 'W' or 'w' has been taken, with a hyphen after the
                    // second. For "AB_CDE", A and B give "AB-", the underscore is skipped, and C
                    // brings the count to 3 and stops, so the result is "AB-C". "W1_23" gives
                    // "W1-23".
                    for(int i = 0; i < data.DspConfigFile.Length; i++)
                    {
                        if(data.DspConfigFile[i] != '_')
                        {
                            sizename += data.DspConfigFile[i];
                            counter++;
                            if ((data.DspConfigFile[i] == 'W') || (data.DspConfigFile[i] == 'w')) { amt = 4; }
                            if (sizename.Length == 2) { sizename += "-"; }
                            if(counter >= amt)
                            {
                                break;
                            }
                        }
                    }
                    // Each call adds the element if it is missing or overwrites it if present; the
                    // document is saved once, after all keys are set.
                    dspXML = UpdateTargetXMLValue(dspXML, "AsyncPort", "8889");
                    dspXML = UpdateTargetXMLValue(dspXML, "Configuration", dspyaml);
                    dspXML = UpdateTargetXMLValue(dspXML, "ControlPort", "3110");
                    dspXML = UpdateTargetXMLValue(dspXML, "DspPort", "7777");
                    dspXML = UpdateTargetXMLValue(dspXML, "Payload", @"C:\FSG\Tools\Custom\fsgapps.tar.gz");
                    dspXML = UpdateTargetXMLValue(dspXML, "Server", "192.168.100.100");
                    dspXML = UpdateTargetXMLValue(dspXML, "SizeName", sizename);
                    dspXML = UpdateTargetXMLValue(dspXML, "SyncPort", "8888");
                    dspXML = UpdateTargetXMLValue(dspXML, "EnableLog", "0");
                    dspXML = UpdateTargetXMLValue(dspXML, "UploadPayload", "1");
                    dspXML = UpdateTargetXMLValue(dspXML, "SendBounceBack", "0");
                    dspXML.Save(dspXMLPath);

                    // A registry file beside the YAML, named "<yaml>.reg", is imported silently
                    // with regedit /s; WaitForExit blocks this thread until the import ends.
                    var regpath = dspyaml + ".reg";
                    if (File.Exists(regpath))
                    {
                        var regCommand = new ProcessStartInfo("regedit.exe", "/s \"" + regpath + "\"");
                        regCommand.WorkingDirectory = Path.GetDirectoryName(regpath);
                        var process = new Process { StartInfo = regCommand };
                        process.Start();
                        process.WaitForExit();
                    }
                }
            }
        }

        // Updates the E6XML
        // BoothWidth, BoothHeight, CenterOffset, useSpinCam, useSpinClub, ion_putting_mode, ion_short_putt_seconds
        private void UpdateE6Xml(DisplayData data)
        {
            // Applies the same values to every E6 file found at construction and saves each one to
            // its recorded path. Lengths are converted from inches to feet, so a width of 120 is
            // written as "10".
            for (int i = 0; i < e6XMLs.Count; i++)
            {
                var e6 = e6XMLs[i];
                e6 = UpdateTargetXMLValue(e6, "Booth_Width_Feet", ConvertInchesToFeet(data.TrackingWidth, ""));
                e6 = UpdateTargetXMLValue(e6, "Booth_Height_Feet", ConvertInchesToFeet(data.TrackingHeight, ""));
                e6 = UpdateTargetXMLValue(e6, "Center_Offset_Feet", ConvertInchesToFeet(data.IonOffset, ""));
                e6 = UpdateTargetXMLValue(e6, "UseSpinCamera", data.IonCamera.ToString());
                e6 = UpdateTargetXMLValue(e6, "UseSpinCameraClubData", data.IonCamera.ToString());
                e6 = UpdateTargetXMLValue(e6, "IONPutting", data.PuttingState);
                // Format "0" drops the fraction by rounding, so 2.6 is written as "3".
                e6 = UpdateTargetXMLValue(e6, "IONPuttingShortRange", data.PuttingAmount.ToString("0"));
                e6 = UpdateTargetXMLValue(e6, "Display_Width_Feet", ConvertInchesToFeet(data.ImageWidth, ""));
                e6 = UpdateTargetXMLValue(e6, "Display_Height_Feet", ConvertInchesToFeet(data.ImageHeight, ""));
                e6.Save(e6XMLPathsExisting[i]);
            }
        }

        // Updates the gameconsole.vss file for multi sport if linescan is not enabled
        private void UpdateVssConfig(DisplayData data)
        {
            if (File.Exists(vssPath))
            {
                // fsgonly becomes "True" for every tracking system except "Linescan", and the
                // element is created under parms when absent. If parms itself is missing, the
                // document is saved unchanged.
                var parms = (XmlElement)vssXml.SelectSingleNode(@"/visualsports/global/parms");
                if (parms != null)
                {
                    var fsgonly = (XmlElement)vssXml.SelectSingleNode(@"/visualsports/global/parms/fsgonly");
                    if (fsgonly == null)
                    {
                        fsgonly = vssXml.CreateElement("fsgonly");
                        fsgonly.InnerText = (data.TrackingSystem != "Linescan").ToString();
                        parms.AppendChild(fsgonly);
                    }
                    else
                    {
                        fsgonly.InnerText = (data.TrackingSystem != "Linescan").ToString();
                    }
                }
                vssXml.Save(vssPath);
            }
        }

        // Helper function for changing XML values
        private XmlDocument UpdateTargetXMLValue(XmlDocument doc, string key, string value)
        {
            // A key is an element name. If no element of that name exists anywhere in the
            // document, a new one is appended under the root with the value in a "Value"
            // attribute. Otherwise the element is looked up as a direct child of the root, and its
            // first attribute is overwritten whatever that attribute is named. The same document
            // object is returned, so callers' reassignments keep the same instance; a null
            // document is returned as it is.
            if(doc != null)
            {
                if (doc.SelectSingleNode("//" + key) == null)
                {
                    var element = doc.CreateElement(key);
                    element.SetAttribute("Value", value);
                    doc.DocumentElement.AppendChild(element);
                }
                else
                {
                    doc.DocumentElement.SelectSingleNode(key).Attributes[0].Value = value;
                }
            }
            return doc;
        }

        // Helper function for Extra Config
        private string ConvertInchesToFeet(double val = 0, string valString = "")
        {
            // A non-empty valString overrides val, and text that is not a number counts as 0. The
            // result is divided by 12 and formatted with up to two decimals, so 100 gives "8.33"
            // and 30 gives "2.5".
            double value = val;
            if (valString.Length > 0)
            {
                try
                {
                    value = Convert.ToDouble(valString);
                }
                catch (FormatException)
                {
                    value = 0;
                }
            }
            value /= 12;
            return value.ToString("0.##");
        }

        // Helper function for getting Local LOW Folder for FS Golf location
        private static string GetLocalLowDirectory()
        {
            // Asks the shell for the LocalLow known folder of the current user, with no flags and
            // no token. A negative HRESULT means failure and yields an empty string. The buffer
            // the shell allocates is freed in finally, after the string has been copied out.
            IntPtr outPath = IntPtr.Zero;
            try
            {
                var hResult = SHGetKnownFolderPath(localLowGUID, 0, IntPtr.Zero, out outPath);
                if (hResult >= 0)
                {
                    return Marshal.PtrToStringAuto(outPath);
                }
                else { return ""; }
            }
            finally
            {
                if (outPath != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(outPath);
            }
        }

    }
}
