using System.Windows.Controls;

namespace CynoTo.Resources.CustomControls
{
    /// <summary>
    /// One licence of the Software page: its name, billing date and whether it is active.
    /// </summary>
    public class SoftwareLicenseTemplate : TextBlock
    {
        private string licenseName;
        private string billingDate;
        private bool isActive;

        public string LicenseName { get => licenseName; set { licenseName = value; Show(); } }
        public string BillingDate { get => billingDate; set { billingDate = value; Show(); } }
        public bool IsActive { get => isActive; set { isActive = value; Show(); } }

        private void Show()
        {
            Text = LicenseName + "  " + BillingDate + "  " + (IsActive ? "Active" : "Inactive");
        }
    }
}
