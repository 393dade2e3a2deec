using System.Windows.Controls;

namespace CynoTo.Resources.CustomControls
{
    /// <summary>
    /// A page section's save button; after a save it shows whether the save worked.
    /// </summary>
    public class SaveButton : Button
    {
        private bool isSaveSuccessful;

        public SaveButton()
        {
            Content = "Save";
        }

        public bool IsSaveSuccessful
        {
            get => isSaveSuccessful;
            set { isSaveSuccessful = value; Content = value ? "Saved" : "Save failed"; }
        }
    }
}
