/*
 * Runs a first-run window that takes a user through three pages hosted in one frame: login,
 * account setup and system info. Credentials go to a web helper, and ReceiveLoginInfo handles the
 * reply; a success moves the frame on to account setup. SendInfo is the entry point that delivers
 * a sim ID. The shared loginInfo, saveInfo and displayData fields are filled along the way, then
 * packed for the server and handed to the main window on submit. Closing the window any other way
 * deletes a local saved-data file if a page is incomplete, and ends the process.
 */
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;

using CynoTo.Onboarding;
using CynoTo.Containers;
using CynoTo.Handlers;

namespace CynoTo
{
    public partial class FirstTimeSetup : MetroWindow
    {
        /// <summary>
        /// Read field by field in SaveChangesToCloud; DoSendInfo sets its SimID.
        /// </summary>
        public DisplayData displayData = new DisplayData();
        public LegacyFileHelper legacyFileHelper;

        /// <summary>
        /// Passed into legacyFileHelper in the constructor, so both write through the same logger.
        /// </summary>
        public TextLogger logger = new TextLogger();


        /// <summary>
        /// Replaced as a whole on a successful or bypassed login; submit hands the current instance
        /// to MainWindow.
        /// </summary>
        private LoginInfo loginInfo = new LoginInfo();
        /// <summary>
        /// Filled in two stages: DoSendInfo sets simIDLic and may send it at once, and
        /// SaveChangesToCloud fills the rest before sending again.
        /// </summary>
        private SaveInfo saveInfo = new SaveInfo();
        private SystemInfo systemInfo;
        private WebRequestsHelper webReqHelp;

        private Account_Setup accountSetup;

        private Login Login = new Login();

        /// <summary>
        /// Stays true only around Close() in the submit branch, so that MetroWindow_Closing skips
        /// the file deletion and the process exit.
        /// </summary>
        private bool isBeingSubmitted = false;
        /// <summary>
        /// Set on every login click, but read only when the server reply is an error token.
        /// </summary>
        private bool mightBypass = false;
        private bool canBeAccessed = false;


        public FirstTimeSetup()
        {
            InitializeComponent();

            legacyFileHelper = new LegacyFileHelper(logger);
            // Registered on App before the pages that receive this window are constructed.
            App.FirstTimeSetupRef = this;

            accountSetup = new Account_Setup(this);
            systemInfo = new SystemInfo(this);

            onboardingFrame.Navigate(Login);
        }

        //| In-Page Button handling
        #region -------- Page Navigation Button --------
        public void ButtonClick(object sender, RoutedEventArgs e)
        {
            // Dispatch uses the Name of the button that raised the event; other sources and
            // unknown names fall through with no effect.
            if (e.OriginalSource is Button)
            {
                switch ((e.OriginalSource as Button).Name)
                {
                    case "login_Btn":
                        {
                            // Only the username is required; an empty password is still sent.
                            if (!String.IsNullOrEmpty(Login.username_TB.Text))
                            {
                                    string bypass = "BYPASS_CODE_PLACEHOLDER";
                                    // Matching this string does not log in by itself; it matters
                                    // only in DoReceiveLoginInfo, when the reply is an error other
                                    // than err1.
                                    mightBypass = (Login.password_TB.Text == bypass);

                                    // A new helper is made for each request; ReceiveLoginInfo
                                    // accepts replies from any thread.
                                    webReqHelp = new WebRequestsHelper(this);
                                    webReqHelp.SendLogin(Login.username_TB.Text, Login.password_TB.Text);
                            }
                            else {
                                MessageBox.Show("Please enter username/password.");
                            }
                        }break;

                    case "next_Btn":
                        {
                            if (accountSetup.IsSubmittable)
                            {
                                onboardingFrame.Navigate(systemInfo);
                            }
                            else
                            {
                                MessageBox.Show("Please make a selection for projector model.", "Missing Values", MessageBoxButton.OK);
                            }
                        }
                        break;

                    case "back_Btn":
                        {
                            // Goes back through the frame's navigation journal, so from system
                            // info it returns to account setup.
                            onboardingFrame.NavigationService.GoBack();
                        }
                        break;

                    case "submit_Btn":
                        {
                            if (systemInfo.IsSubmittable)
                            {
                                // Order matters: the flag is set before Close so the Closing
                                // handler neither deletes the file nor exits, and MainWindow is
                                // shown first so it is open when this window closes.
                                isBeingSubmitted = true;
                                MainWindow mw = new MainWindow();
                                mw.loginInfo = loginInfo;
                                mw.Show();
                                // Exceptions are caught and logged inside this method, so a failed
                                // save does not stop the window from closing.
                                SaveChangesToCloud();
                                Close();
                                isBeingSubmitted = false;
                            }
                            else 
                            {
                                MessageBox.Show("Please make a selection on all dropdowns.", "Missing Values", MessageBoxButton.OK);
                            }
                        }
                        break;

                    case "generate_Btn":
                        {
                            Console.WriteLine("generate button pressed");
                            webReqHelp = new WebRequestsHelper(this);

                        // An empty sim name blocks both registration paths.
                        if (accountSetup.simulatorName_TB.Text == "") { 
                            MessageBox.Show("Please enter a sim name to generate sim ID.");
                        }
                        else
                        {
                            // The name and customer pair "devtest"/"devbypass" skips server
                            // registration and assigns sim ID "9" locally; DoSendInfo then saves
                            // with that ID.
                            if (accountSetup.simulatorName_TB.Text=="devtest" && accountSetup.customerName_TB.Text=="devbypass") { 
                                // Blank TeamViewer and Salesforce fields become "0" in both
                                // branches, so the text boxes show "0" afterwards.
                                accountSetup.teamViewerID_TB.Text = (accountSetup.teamViewerID_TB.Text == "") ? "0" : accountSetup.teamViewerID_TB.Text;
                                accountSetup.salesforceID_TB.Text = (accountSetup.salesforceID_TB.Text == "") ? "0" : accountSetup.salesforceID_TB.Text;
                                DoSendInfo("9");
                            }
                            else
                            {
                                accountSetup.teamViewerID_TB.Text = (accountSetup.teamViewerID_TB.Text == "") ? "0" : accountSetup.teamViewerID_TB.Text;
                                accountSetup.salesforceID_TB.Text = (accountSetup.salesforceID_TB.Text == "") ? "0" : accountSetup.salesforceID_TB.Text;

                                    // Registers using the logged-in user's UserID and OrgID, which
                                    // are only populated after a successful login.
                                    webReqHelp.RegisterNewSimId(
                                        accountSetup.simulatorName_TB.Text,
                                        accountSetup.teamViewerID_TB.Text,
                                        accountSetup.salesforceID_TB.Text,
                                        loginInfo.UserID, loginInfo.OrgID
                                    );
                            }
                        }

                        }
                        break;

                    default: { }
                            break;
                }
            }
        }


        public void SendInfo(string info)
        {
            // Invoke runs DoSendInfo synchronously on the UI thread, because it writes to a
            // TextBox.
            Dispatcher.Invoke(() => DoSendInfo(info));
        }

        public void SaveChangesToCloud()
        {
            //| Save all data to cloud server
            try
            {
                string lastUpdated = DateTime.Now.ToString("MM/dd/yyyy-HH:mm");

                saveInfo.trackSizeW = displayData.TrackingWidth.ToString();
                saveInfo.trackSizeH = displayData.TrackingHeight.ToString();
                // "Yes" whenever the selected interface text contains "DSP". A null selection
                // throws, the catch below logs it, and nothing is sent.
                saveInfo.DSPType = systemInfo.interface_CB.SelectedValue.ToString().Contains("DSP") ? "Yes" : "No";
                saveInfo.custFolderName = String.IsNullOrEmpty(displayData.DspConfigFile) ? "" : displayData.DspConfigFile.ToString();
                saveInfo.ionPutt = displayData.PuttingState.ToString();
                saveInfo.SimNameLic = displayData.SimName.ToString();
                saveInfo.TVIDLic = displayData.TeamviewerID.ToString();
                saveInfo.SFIDLic = displayData.SalesForceID.ToString();
                saveInfo.simIDLic = displayData.SimID.ToString();

                saveInfo.cData.modelPos = displayData.SimModelCB.ToString();
                saveInfo.cData.sizePos = displayData.SimSizeCB.ToString();
                saveInfo.cData.puttingPos = displayData.PuttingState.ToString();
                saveInfo.cData.ionOrientation = displayData.IonOrientation.ToString();
                saveInfo.cData.productLine = displayData.ProductLine.ToString();
                saveInfo.cData.simComp = displayData.Computer.ToString();


                // Takes the first two space-separated words; for "Alpha 100 HD", simProj1 is
                // "Alpha" and simProj2 is "100", and "HD" is dropped. A one-word value throws at
                // s[1], so the save is only logged.
                string[] s = displayData.Projector.ToString().Split(' ');
                saveInfo.cData.simProj1 = s[0];
                saveInfo.cData.simProj2 =  s[1];


                saveInfo.cData.frameSpacing = displayData.FrameSpacing.ToString();
                saveInfo.cData.teeToScreen = displayData.TeeToScreen.ToString();
                saveInfo.cData.ionOffset = displayData.IonOffset.ToString();
                saveInfo.cData.imageWidth = displayData.ImageWidth.ToString();
                saveInfo.cData.imageHeight = displayData.ImageHeight.ToString();
                saveInfo.cData.trackType = displayData.TrackingType.ToString();
                saveInfo.cData.trackInterface = displayData.Interface.ToString();
                saveInfo.cData.trackSystemType = displayData.TrackingSystem.ToString();
                saveInfo.cData.ionEnabled = displayData.IonCamera;
                saveInfo.cData.cataEnabled = displayData.CataEnabled;
                saveInfo.cData.cataCheckerEnabled = displayData.CataCheckerEnabled;

                webReqHelp = new WebRequestsHelper(this);
                webReqHelp.SendSaveData(saveInfo, displayData.SimID.ToString(), loginInfo.UserID.ToString());
            }
            catch (Exception exc)
            {
                // Failures are written to the log without a popup, so the user is not told the
                // save was skipped.
                logger.LogError("Failed to save config data to server. "+ exc.Message, exc.StackTrace, "");
            }
        }

        /// <summary>
        /// Shows the ID, records it, then parses it: "9" becomes 9 and triggers a save, while "abc"
        /// or "0" becomes 0 and nothing is sent.
        /// </summary>
        private void DoSendInfo(string info)
        {
            accountSetup.simulatorID_TB.Text = info;
            saveInfo.simIDLic = info;
            displayData.SimID = int.TryParse(info, out int parsedSimId) ? parsedSimId : 0;

            if (displayData.SimID != 0 ) {
                webReqHelp = new WebRequestsHelper(this);
                // Sends the text box value, which equals info here, with the current login's
                // UserID.
                webReqHelp.SendSaveData(saveInfo, accountSetup.simulatorID_TB.Text, loginInfo.UserID.ToString());
            }
        }

        #endregion

        //| Receiving Login/Register Info
        #region -------- Login/Register Info --------
        public void ReceiveLoginInfo(string info, string statusCode = "") {
            try
            {
                // Marshals to the UI thread when called from elsewhere, because the handler shows
                // dialogs and changes the frame and title.
                if (!Dispatcher.CheckAccess())
                {
                    Dispatcher.Invoke(() => DoReceiveLoginInfo(info, statusCode));
                }
                else
                {
                    DoReceiveLoginInfo(info, statusCode);
                }
            }
            catch(Exception exc)
            {
                // Any exception, including bad JSON, is logged and shown in a popup.
                LogError("Login failed. " + exc.Message, exc.StackTrace, "", true);
            }

        }

        private void DoReceiveLoginInfo(string info, string statusCode) {
            bool result = true;
            // info is either one of four error tokens or the JSON body. Any other string, empty
            // included, is treated as success.
            switch (info)
            {
                case "err1": { result = false; MessageBox.Show("Incorrect username/password", "Err1", MessageBoxButton.OK); } break;
                case "err2": { result = false; MessageBox.Show("Server error", "Err2", MessageBoxButton.OK); } break;
                case "err3": { result = false; MessageBox.Show("Connection failed. Error: " + statusCode, "Err3", MessageBoxButton.OK); } break;
                case "err4": { result = false; MessageBox.Show("Limited/No Internet Connection", "Err4", MessageBoxButton.OK); } break;
            }


            if (result)
            {
                // Malformed JSON throws here and is caught in ReceiveLoginInfo. FirstName then
                // holds the full name; "First" and "Last" become "First Last".
                loginInfo = JsonConvert.DeserializeObject<LoginInfo>(info);
                loginInfo.FirstName += " " + loginInfo.LastName;
                canBeAccessed = true;

                // The caller has already moved this onto the UI thread, so Invoke runs the lambda
                // at once.
                Dispatcher.Invoke(() => onboardingFrame.Navigate(accountSetup));
                Dispatcher.Invoke(() => Title = "First Time Setup");
                Console.WriteLine("Login SUCCESSFUL");
            }
            else
            {
                // With the bypass password and a non-err1 error, a local LoginInfo named "Local-"
                // plus the username is created; this branch only sets state.
                if((info != "err1") && mightBypass)
                {
                    loginInfo = new LoginInfo();
                    loginInfo.FirstName = "Local-"+Login.username_TB.Text;
                    
                    canBeAccessed = true;
                }
                else{
                    // Failures other than a wrong password mark the window as offline; err1 leaves
                    // the title unchanged.
                    if (info != "err1") Dispatcher.Invoke(() => Title = "First Time Setup - offline");
                }
            }
        }
        #endregion


        /// <summary>
        /// Log Errors using the app logger
        /// </summary>
        /// <param name="message"></param>
        /// <param name="stackTrace"></param>
        /// <param name="errorCode"></param>
        /// <param name="displayPopup"></param>
        public void LogError(String message, String stackTrace, String errorCode, Boolean displayPopup = false)
        {
            logger.LogError(message, stackTrace, errorCode);
            if (displayPopup)
            {
                // An empty errorCode shows as "[]" in the popup.
                MessageBox.Show("ERROR\nError Code [" + errorCode + "]\nMessage: " + message);
            }
        }

        private void DeleteJsonFile() {
            // Runs only when a page is incomplete; a fully completed setup keeps the file.
            if (!accountSetup.IsSubmittable || !systemInfo.IsSubmittable) { 
                //This will clear the local json file - for cleaning and avoiding bypassing security.
                if (File.Exists(displayData.cynoToSavedData)){
                    File.Delete(displayData.cynoToSavedData);
                }
            }
        }

        private void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!isBeingSubmitted)
            {
                DeleteJsonFile();
                // Exit ends the whole process, not just this window, including any other open
                // windows.
                Environment.Exit(0);
            }
        }
    }
}
