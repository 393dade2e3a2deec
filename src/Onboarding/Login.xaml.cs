using System.Windows.Controls;

namespace CynoTo.Onboarding
{
    /// <summary>
    /// Interaction logic for Login.xaml. FirstTimeSetup's frame handles login_Btn's click.
    /// </summary>
    public partial class Login : UserControl
    {
        public Login()
        {
            InitializeComponent();
        }
    }
}
