/*
 * Holds the multi-sport game table and reads license state from two native libraries. SetGames
 * turns a string grid into MSGame objects, and GetLicData walks them to build a per-game status
 * text. IsGameLicensed, GetSCString and CheckLC each make a single native query. The vsug.dll
 * queries are bracketed by VSUG_Init and VSUG_Shutdown. Native or parsing failures are caught and
 * turned into false, a placeholder or an error message.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace CynoTo.Handlers
{
    /// <summary>
    /// Holder for one game row; every field starts empty or false.
    /// </summary>
    public class MSGame
    {
        public string name;
        public string id;
        public bool display;
        public bool store;
        public bool active;
        public MSGame() { name = ""; id = ""; display = false; store = false; active = false; }
    }

    public class MSLicense    //Multi-Sport Or Showdown
    {
        public MSGame[] games;

        [DllImport("usbsv64.dll")]
        public static extern int CheckLK(string LK);
        [DllImport("usbsv64.dll")]
        public static extern void GetSC(StringBuilder ReturnedSiteCode);

        [DllImport("vsug.dll")]
        public static extern void VSUG_Init();
        [DllImport("vsug.dll", EntryPoint = "CheckLicense")]
        public static extern int VSUG_CheckLicense(Int64 ID);
        [DllImport("vsug.dll")]
        public static extern void VSUG_Shutdown();
        [DllImport("vsug.dll", EntryPoint = "CheckLK")]
        public static extern int VSUG_CheckLK(string LK);
        
        public MSLicense()
        {
            
        }

        public bool IsGameLicensed(long ID)
        {
            try
            {
                // Init and Shutdown surround a single query, and a result of zero or more counts
                // as licensed. Any exception, such as a missing DLL, returns false.
                VSUG_Init();
                int nRet = VSUG_CheckLicense(ID);

                bool bRet = nRet >= 0;

                VSUG_Shutdown();

                return bRet;
            }
            catch
            {
                return false;
            }
        }

        public void SetGames(string[,] holder)
        {
            // Creates one MSGame per row, the first row included; the columns are name, id,
            // active, display and store. Flags match only the exact, case-sensitive strings "True"
            // and "Yes".
            games = new MSGame[holder.GetLength(0)];
            for(int i = 0; i < holder.GetLength(0); i++)
            {
                games[i] = new MSGame();
                games[i].name = holder[i,0];
                games[i].id = holder[i,1];
                games[i].active = holder[i,2] == "True";
                games[i].display = holder[i,3] == "Yes";
                games[i].store = holder[i,4] == "Yes";
            }
        }



        public string GetLicData()
        {
            string dataBlock = "";
            // Records whether Init succeeded, so that finally shuts down only a library that was
            // started.
            bool bIsVSUGinit = false;

            try
            {
                // Initialize to get license status
                try { VSUG_Init(); bIsVSUGinit = true; }
                catch { }


                // Assemble the info to display from the games
                if (games.Length != 0)
                {
                    // If games was never set, reading its Length throws and the catch returns the
                    // error text. Only games that are both active and displayed are listed. Ids
                    // "-1" and "0" get fixed text, and any other id must parse as an Int64 or the
                    // whole call falls through to the error text.
                    foreach (var game in games)
                    {
                        if (game.active && game.display)
                        {
                            if (game.id == "-1")    // LIC A DONGLE (dongle like lictaco)
                                dataBlock += game.name + "...  dongle or PSN required\n";
                            else if (game.id == "0") // CNC
                                dataBlock += game.name + "...  N/A\n";
                            else
                            {
                                Int64 id = Convert.ToInt64(game.id);
                                dataBlock += game.name + "...  " + GetLicDays(VSUG_CheckLicense(id)) + "\n";
                            }
                        }
                    }
                }

                // Add In Admin and Viewer Feature Here...
                dataBlock += "Sim Admin Feature...  " + GetLicDays(VSUG_CheckLicense(2685271576541721988)) + "\n";
                // The two feature lines are appended after the game lines on every successful
                // call; the last line has no trailing newline.
                dataBlock += "Swing Viewer Feature...  " + GetLicDays(VSUG_CheckLicense(5302724092847737444));

                return dataBlock;
            }
            catch
            {
                dataBlock = "ERROR #11 WHILE RETRIEVING\nCURRENT LICENSE STATE.";
                return dataBlock;
            }
            finally
            {
                if (bIsVSUGinit)
                    VSUG_Shutdown();
            }
            
        }



        /// <summary>
        /// 0 means permanent, a positive count is days left (30 gives " 30 days remaining"), and
        /// any negative value means expired. Each text starts with a space so it follows the "...
        /// " prefix.
        /// </summary>
        private string GetLicDays(int NumDays)
        {
            if (NumDays == 0)
                return " permanent";
            else if (NumDays > 0)
                return " " + NumDays.ToString() + " days remaining";
            else
                return " expired";
        }

        

        //######################################################################
        // Get SiteCode and lic, and Check lic
        //######################################################################
        public string GetSCString()
        {
            try
            {
                // A 34-character buffer is passed for the native call to fill; if the call throws,
                // a masked placeholder in the same grouped layout is returned.
                StringBuilder SC = new StringBuilder(34);
                GetSC(SC);
                return SC.ToString();
            }
            catch { return "********-********-********-********"; }
        }

        // Check the lic
        public bool CheckLC()
        {
            // Reads "lic" through a default-constructed IniFile. A result of 0 or a positive day
            // count means true; -1, any other negative value, or an exception means false.
            IniFile ini = new IniFile();
            var lic = ini.Read("parms", "lic");

            int x;
            try
            {
                x = CheckLK(lic);

                if (x == -1)
                    return false; //NO MATCH
                else if (x == 0)
                    return true; //CNC
                else if (x > 0)
                    return true; //DAYS REMAINING
                else
                    return false; //NO MATCH
            }
            catch
            {
                x = -11;
                return false; //NO MATCH
            }
        }

    }
}
