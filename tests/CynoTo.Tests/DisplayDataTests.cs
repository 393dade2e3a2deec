/*
 * Checks that DisplayData.SaveToJSON writes the record as JSON to the path in cynoToSavedData,
 * creating the missing "Sim Settings" folder, and logs the caller's name through the given
 * TextLogger.
 */
using System.IO;
using CynoTo.Containers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CynoTo.Tests
{
    public class DisplayDataTests
    {
        [Fact]
        public void SaveToJSON_WritesTranslatedLabelsIntoANewFolder()
        {
            using var folder = new WorkingFolder();
            // "K.I.T." in TrackingType and Interface is expected to be saved as "LaunchMonitor".
            var data = new DisplayData
            {
                TrackingType = "K.I.T.",
                Interface = "K.I.T.",
                TrackingWidth = 120,
                TrackingHeight = 90,
            };
            data.cynoToSavedData = Path.Combine(folder.Root, "Sim Settings", "cynoToSavedData.json");

            data.SaveToJSON("test", folder.Logger);

            JObject saved = JObject.Parse(File.ReadAllText(data.cynoToSavedData));
            Assert.Equal("LaunchMonitor", (string)saved["TrackingType"]);
            Assert.Equal("LaunchMonitor", (string)saved["Interface"]);
            Assert.Equal(120, (double)saved["TrackingWidth"]);
            // These members must stay out of the saved JSON; each name is passed as the assert
            // message, so a failure names the key.
            foreach (string absent in new[] { "TrackingDimensions", "ImageDimensions", "cynoToSavedData", "CustomerName", "FileContents" })
            {
                Assert.False(saved.ContainsKey(absent), absent);
            }
            Assert.Contains("SaveToJson called from test", File.ReadAllText(folder.Logger.logFilePath));
        }
    }
}
