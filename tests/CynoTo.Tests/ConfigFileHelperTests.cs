/*
 * Checks that ConfigFileHelper.PullFromConfigFile fills a DisplayData's tracking, image and
 * frame-spacing fields from calibration files written into a WorkingFolder. Values are stored in
 * hundredths and divided by 100. When both files exist, the G3lsCal one is read; when it is
 * absent, SportCal is read instead.
 */
using CynoTo.Containers;
using CynoTo.Handlers;
using Xunit;

namespace CynoTo.Tests
{
    public class ConfigFileHelperTests
    {
        private const string G3lsCal = @"ProgramData\EltaZa\G3LS\Calibration\CAMERAS_G3LS.CAL";
        private const string SportCal = @"ProgramData\Visual Sports\cameras.cal";

        [Fact]
        public void PullFromConfigFile_PrefersTheG3lsFileAndConvertsHundredths()
        {
            using var folder = new WorkingFolder();
            // If SportCal were read, these 99900 values would give 999, so the asserts below show
            // it was ignored.
            folder.Write(SportCal, "[plane1]\nwidth=99900\nheight=99900\n");
            // plane1 feeds the Tracking fields, plane3 the Image fields, and distances p1-p2 feeds
            // FrameSpacing: 1350 / 100 = 13.5. The height of "n/a" is expected to give 0.
            folder.Write(G3lsCal, "[plane1]\nwidth=12000\nheight=9000\n[plane3]\nwidth=11800\nheight=n/a\n[distances]\np1-p2=1350\n");

            DisplayData data = new ConfigFileHelper().PullFromConfigFile(new DisplayData());

            Assert.Equal(120, data.TrackingWidth);
            Assert.Equal(90, data.TrackingHeight);
            Assert.Equal(118, data.ImageWidth);
            Assert.Equal(0, data.ImageHeight);
            Assert.Equal(13.5, data.FrameSpacing);
        }

        [Fact]
        public void PullFromConfigFile_FallsBackToTheSportFile()
        {
            using var folder = new WorkingFolder();
            folder.Write(SportCal, "[plane1]\nwidth=14400\n");

            // TrackingHeight starts at 5, but the file has no height and 0 is expected, so a
            // missing key resets the field.
            DisplayData data = new ConfigFileHelper().PullFromConfigFile(new DisplayData { TrackingHeight = 5 });

            Assert.Equal(144, data.TrackingWidth);
            Assert.Equal(0, data.TrackingHeight);
        }
    }
}
