/*
 * Exercises LegacyFileHelper, which writes one DisplayData record into several older settings
 * files: INI files, two XML files and a console file, all inside a WorkingFolder. Record supplies
 * the shared input. The first test seeds each target and traces the record's values into every
 * file. The second shows that DSP.xml is skipped when DspConfigFile has no underscore, and that
 * the FSG settings file is rewritten. The third checks which license strings
 * UpdateMultisportLicense writes.
 */
using System.IO;
using System.Xml;
using CynoTo.Containers;
using CynoTo.Handlers;
using Xunit;

namespace CynoTo.Tests
{
    public class LegacyFileHelperTests
    {
        private const string FsgSettings = @"ProgramData\BriteTix Golf\Sim Settings\fsg_sim_settings.ini";
        private const string TrackMaster = @"ProgramData\BriteTix Golf\Sim Settings\Ion_vDLL\local_fsg_config.ini";
        private const string ShowdownParams = @"FSG\Showdown Golf\SimParams.ini";
        private const string ProStudioParams = @"FSG\Pro Studio\SimParams.ini";
        private const string DspXml = @"ProgramData\BriteTix Golf\Sim Settings\DSP.xml";
        private const string E6Xml = @"ProgramData\BriteTix Golf\E6\Britetix.xml";
        private const string Vss = @"ProgramData\Visual Sports\gameconsole.vss";
        private const string License = @"ProgramData\Visual Sports\lic.ini";

        /// <summary>
        /// Its DspConfigFile "169_Pro" has an underscore, which is the case that lets DSP.xml be
        /// written; the inch values are the ones traced into the E6 feet below.
        /// </summary>
        private static DisplayData Record() => new DisplayData
        {
            ProductLine = "Pro 2",
            SimModelCB = "P2 Standard",
            SimSizeCB = "12x10",
            TrackingWidth = 120,
            TrackingHeight = 90,
            ImageWidth = 118,
            ImageHeight = 88,
            FrameSpacing = 13.5,
            TeeToScreen = 144,
            IonOffset = 6,
            IonCamera = true,
            CataEnabled = true,
            PuttingState = "Off",
            PuttingAmount = 3,
            TrackingSystem = "Linescan",
            DspConfigFile = "169_Pro",
        };

        /// <summary>
        /// Takes the Value attribute of a direct child of the root; a missing element throws, which
        /// fails the test.
        /// </summary>
        private static string Attribute(XmlDocument doc, string element) =>
            doc.DocumentElement.SelectSingleNode(element).Attributes["Value"].Value;

        [Fact]
        public void UpdateLegacyFiles_WritesEverySettingsFileFromTheRecord()
        {
            using var folder = new WorkingFolder();
            Directory.CreateDirectory(folder.PathOf("Backups"));
            // This backup is the source that games marked True get their SimParams.ini copied
            // from, which the Pro Studio check below depends on.
            folder.Write(@"Backups\SimParams.ini", "[SimParameters]\nSimWidth=1\n");
            // KeepMe is a key the helper does not write; it must survive the update.
            folder.Write(ShowdownParams, "[SimParameters]\nSimWidth=1\nKeepMe=yes\n");
            // The empty file is expected to gain dllname built from TrackingSystem: "Linescan"
            // gives fsglibLinescan.dll.
            folder.Write(TrackMaster, "");
            folder.Write(DspXml, "<DSP><SizeName Value=\"old\"/></DSP>");
            folder.Write(E6Xml, "<Settings><Booth_Width_Feet Value=\"0\"/></Settings>");
            folder.Write(Vss, "<visualsports><global><parms/></global></visualsports>");
            // The file must not exist beforehand, so the test shows that UpdateLegacyFiles creates
            // it.
            Assert.False(File.Exists(folder.PathOf(FsgSettings)));

            new LegacyFileHelper(folder.Logger).UpdateLegacyFiles(Record());

            string fsg = folder.Read(FsgSettings);
            Assert.Contains("[FSG Sim Settings]", fsg);
            Assert.Contains("Tracking Size=12x10", fsg);
            // Sim Model joins SimModelCB and SimSizeCB with a hyphen: "P2 Standard" and "12x10".
            Assert.Contains("Sim Model=P2 Standard-12x10", fsg);
            Assert.Contains("Tracking Width=120", fsg);
            Assert.Contains("TeeFrameToScreenFrame=13.5", fsg);
            // Carriage returns are removed so this multi-line check holds for either line ending;
            // CataEnabled true gives SwingCatalyst=True.
            Assert.Contains("[Extras]\nSwingCatalyst=True\nSwingCatalystPrompt=False", fsg.Replace("\r", ""));
            Assert.Contains("dllname=fsglibLinescan.dll", folder.Read(TrackMaster));

            string showdown = folder.Read(ShowdownParams);
            Assert.Contains("SimWidth=120", showdown);
            Assert.Contains("KeepMe=yes", showdown);
            Assert.Contains("SimTargetLineOffset=6", showdown);
            // Games marked True get their SimParams.ini copied from the backup, then written
            Assert.Contains("SimDistanceToHittingArea=144", folder.Read(ProStudioParams));

            var dsp = new XmlDocument();
            dsp.Load(folder.PathOf(DspXml));
            // From "169_Pro", the size name is expected to be 16-9, and the name serves as both
            // the folder and the file name of the yaml path.
            Assert.Equal("16-9", Attribute(dsp, "SizeName"));
            Assert.Equal(@"C:\FSG\Tools\Custom\169_Pro\169_Pro.yaml", Attribute(dsp, "Configuration"));

            var e6 = new XmlDocument();
            e6.Load(folder.PathOf(E6Xml));
            // Each value is the record's inches over 12: width 120 gives 10, height 90 gives 7.5,
            // IonOffset 6 gives 0.5, and ImageWidth 118 gives 9.83 to two places. Only
            // Booth_Width_Feet was seeded, so the others must be added.
            Assert.Equal("10", Attribute(e6, "Booth_Width_Feet"));
            Assert.Equal("7.5", Attribute(e6, "Booth_Height_Feet"));
            Assert.Equal("0.5", Attribute(e6, "Center_Offset_Feet"));
            Assert.Equal("9.83", Attribute(e6, "Display_Width_Feet"));
            Assert.Equal("3", Attribute(e6, "IONPuttingShortRange"));

            Assert.Contains("<fsgonly>False</fsgonly>", folder.Read(Vss));
        }

        [Fact]
        public void UpdateLegacyFiles_LeavesDspXmlAloneWithoutAnUnderscoredConfig()
        {
            using var folder = new WorkingFolder();
            folder.Write(FsgSettings, "[FSG Sim Settings]\nTracking Size=old\n");
            folder.Write(DspXml, "<DSP><SizeName Value=\"old\"/></DSP>");
            DisplayData record = Record();
            // "None" has no underscore, so DSP.xml must stay byte for byte as written.
            record.DspConfigFile = "None";

            new LegacyFileHelper(folder.Logger).UpdateLegacyFiles(record);

            Assert.Equal("<DSP><SizeName Value=\"old\"/></DSP>", folder.Read(DspXml));
            // The old content is replaced rather than merged, so the seeded Tracking Size line is
            // gone.
            Assert.DoesNotContain("Tracking Size=old", folder.Read(FsgSettings));
        }

        [Fact]
        public void UpdateMultisportLicense_WritesOnlyLicensesLongerThanThreeCharacters()
        {
            using var folder = new WorkingFolder();
            folder.Write(License, "[parms]\nGames license=kept\n");

            // "ABCD" has four characters and is written; "xyz" has three and is skipped, leaving
            // the existing Games license value; "TRIAL-1" is written.
            new LegacyFileHelper(folder.Logger).UpdateMultisportLicense("ABCD", "xyz", "TRIAL-1");

            string license = folder.Read(License);
            Assert.Contains("lic=ABCD", license);
            Assert.Contains("Games license=kept", license);
            Assert.Contains("Games trial license=TRIAL-1", license);
        }
    }
}
