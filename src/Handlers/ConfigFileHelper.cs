/*
 * Reads camera calibration values into a DisplayData object from one of two INI files on the
 * system drive. The files are looked up when the helper is built and again on every pull, so a
 * file created later is still found. When both exist, the G3LS file wins. Each string value is
 * turned into a number by FormatLSDimension before it is stored.
 */
using CynoTo.Containers;
using System.IO;

namespace CynoTo.Handlers
{
	public class ConfigFileHelper
	{
		#region Variables
		/// <summary>
		/// Root of the drive that holds the system directory, for example "C:\".
		/// </summary>
		private static string sysDrive = Path.GetPathRoot(System.Environment.SystemDirectory);
		private string sportCalPath = Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\Visual Sports\cameras.cal"));
		private string g3lsSportsCalPath = Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\EltaZa\G3LS\Calibration\CAMERAS_G3LS.CAL"));
		private IniFile sportCalIni;
		private IniFile g3lsSportsCalIni;
		#endregion


		#region Constructors, getters and setters

		public ConfigFileHelper()
		{
			InstantiateConfigFiles();
		}
		private void InstantiateConfigFiles()
		{

			// A reader is created only for a file that exists. A reader made earlier is kept, so a
			// field that was set once stays set.
			if (File.Exists(sportCalPath))
			{
				sportCalIni = new IniFile(sportCalPath);
			}
			if (File.Exists(g3lsSportsCalPath))
			{
				g3lsSportsCalIni = new IniFile(g3lsSportsCalPath);
			}
		}
		#endregion


		#region helper functions
		public DisplayData PullFromConfigFile(DisplayData data)
		{
			InstantiateConfigFiles();
			IniFile calIni = null;

			if (g3lsSportsCalIni != null)
			{
				calIni = g3lsSportsCalIni;
			}
			else if (sportCalIni != null)
			{
				calIni = sportCalIni;
			}

			// With neither file present the passed object comes back unchanged.
			if (calIni != null)
			{
				string imgHeight = calIni.Read("height", "plane3");
				string imgWidth = calIni.Read("width", "plane3");
				string frameSpacing = calIni.Read("p1-p2", "distances");

				string htTrackingHeight = calIni.Read("height", "plane1");
				string htTrackingWidth = calIni.Read("width", "plane1");


				// Tracking size comes from section plane1, image size from plane3, and frame
				// spacing from key "p1-p2" in section distances.
				data.TrackingHeight = FormatLSDimension(htTrackingHeight);
				data.TrackingWidth = FormatLSDimension(htTrackingWidth);

				data.FrameSpacing = FormatLSDimension(frameSpacing);
				data.ImageHeight = FormatLSDimension(imgHeight);
				data.ImageWidth = FormatLSDimension(imgWidth);

			}

			return data;
		}

		private double FormatLSDimension(string val)
		{
			try
			{
				// The stored value is divided by 100, so "250" becomes 2.5. Parsing uses the
				// current culture, and text that is not a number yields 0.
				return double.Parse(val) / 100;
			}
			catch (System.FormatException)
			{
				return 0;
			}

		}
		#endregion
	}
}
