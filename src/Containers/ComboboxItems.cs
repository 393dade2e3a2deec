using System.Collections.Generic;

namespace CynoTo.Containers
{
    /// <summary>
    /// The fixed lists of the setup and tracking dropdowns, filled by SetItems. Projectors read
    /// "Brand Model"; TrackingSystem and IonVersion start with "None", PuttingState with "Off".
    /// </summary>
    public class ComboboxItems
    {
        public List<string> Projector { get; private set; }
        public List<string> Interface { get; private set; }
        public List<string> TrackingSystem { get; private set; }
        public List<string> IonVersion { get; private set; }
        public List<string> IonOrientation { get; private set; }
        public List<string> PuttingState { get; private set; }

        public void SetItems()
        {
            Projector = new List<string> { "BenQ LK936ST", "BenQ LU935ST", "Epson L520U", "Optoma ZU720TST", "Other Projector" };
            Interface = new List<string> { "Hub", "DSP Hub", "g3ls", "K.I.T." };
            TrackingSystem = new List<string> { "None", "Sport", "Linescan" };
            IonVersion = new List<string> { "None", "1.0", "2.0", "2.5", "3.0" };
            IonOrientation = new List<string> { "Center", "Single offset" };
            PuttingState = new List<string> { "Off", "On" };
        }
    }
}
