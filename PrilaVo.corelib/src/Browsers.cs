/*
 * Holds browser records, each pairing a display name with an icon index and a list of paths, plus
 * a registry autostart key path. The user name lives in a static field that starts as
 * Environment.UserName and is replaced by each Browsers construction.
 */
using System.Collections;
using System;

namespace PrilaVo.corelib
{
    class Browsers
    {

        #region  <<< ListOfBrowsers >>> #########################################
        public class Browser
        {
            public string BrowserName;

            public int iconNumberInList;

            /// <summary>
            /// Stored as passed, so caller and record share one ArrayList and see each other's
            /// changes.
            /// </summary>
            public ArrayList browserPaths;

            public Browser(string BrowserName, int iconNumberInList, ArrayList browserPaths)
            {
                this.BrowserName = BrowserName;
                this.iconNumberInList = iconNumberInList;
                this.browserPaths = browserPaths;
            }

        }
        
        const string IE_Name = "Internet Explorer";
        const string OperaName = "Opera";
        const string FirefoxName = "Mozilla Firefox";
        const string ChromeName = "Google Chrome";

        string SysDrive;
        /// <summary>
        /// Static, so one value is shared by every Browsers instance.
        /// </summary>
        public static string User = Environment.UserName;

        ArrayList IE_Paths;
        ArrayList OperaPaths;
        ArrayList Mozilla_FirefoxPaths;
        ArrayList Google_ChromePaths;

        /// <summary>
        /// Настройки для браузеров
        /// </summary>
        public ArrayList browsersSettings;

        public Hashtable browser;

        public Browsers(string User)
        {
            // Overwrites the shared static, so the last constructed instance sets User for all;
            // null is stored as given.
            Browsers.User = User;
        }

        #endregion  <<< ListOfBrowsers >>> ######################################
    }

    class csRegistryService
    {
        /// <summary>
        /// Windows starts programs listed under this Run key at sign-in for every user.
        /// </summary>
        public static string AutoStartKey = @"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\Run";

        public static void SetAutoRun(bool isChecked, string ApplicationExecutablePath, params string[] servicesToAutoBootInSafeMode)
        {
        }
    }
}
