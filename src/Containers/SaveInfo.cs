/*
 * Holds the setup record that MainWindow.SaveChangesToCloud fills from the saved DisplayData and
 * WebRequestsHelper.SendSaveData posts as JSON under "config". Its public fields are serialized by
 * their names, so renaming a field changes the JSON that the cloud service receives.
 */
namespace CynoTo.Containers
{
    /// <summary>
    /// The setup record as it is sent to the cloud service: licence fields, and the simulator's
    /// configuration in cData.
    /// </summary>
    public class SaveInfo
    {
        public string trackSizeW;
        public string trackSizeH;
        public string DSPType;
        public string custFolderName;
        public string ionPutt;
        public string SimNameLic;
        public string TVIDLic;
        public string SFIDLic;
        public string simIDLic;
        /// <summary>
        /// Starts as an empty ConfigData, so a SaveInfo built without setting cData still
        /// serializes a nested object; SaveChangesToCloud replaces it with a filled one.
        /// </summary>
        public ConfigData cData = new ConfigData();

        public class ConfigData
        {
            public string modelPos;
            public string sizePos;
            public string puttingPos;
            public string ionOrientation;
            public string productLine;
            public string simComp;
            public string simProj1;
            public string simProj2;
            public string frameSpacing;
            public string teeToScreen;
            public string ionOffset;
            public string imageWidth;
            public string imageHeight;
            public string trackType;
            public string trackInterface;
            public string trackSystemType;
            public bool ionEnabled;
            public bool cataEnabled;
            public bool cataCheckerEnabled;
        }
    }
}
