/*
 * Keeps application settings as string pairs in a static dictionary that is stored in an ini-style
 * file beside the executable. LoadSettingsFile should run first: it writes a default file if none
 * exists, then reads each "key=value" line into the dictionary. getSetting converts a stored
 * string to the requested type. setSetting stores a value's text and by default rewrites the whole
 * file through saveSettings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LordsMonitor
{
    public class Config
    {
        const string settingFileName = "lm_settings.ini";
        /// <summary>
        /// Shared by all the static methods. Keys match case-sensitively. Loading adds to this
        /// dictionary without clearing it first.
        /// </summary>
        private static Dictionary<string, string> appSettings = new Dictionary<string, string>();

        public static string getAppDirectory()
        {
           return Path.GetDirectoryName(Application.ExecutablePath);
        }

        public static void LoadSettingsFile()
        {
            string settingFilePath = Path.Combine(getAppDirectory(), settingFileName);
            if (!File.Exists(settingFilePath))
            {
                // These defaults are written only when the file is missing. An existing file is
                // read as it is, even if it lacks some of these keys.
                string[] settingsData =
                {
                    "AutoRestart=True",
                    "MinimizeToTray=False",
                    "RestartTime=360",
                    "StartWaitTime=45",
                    "FileName=LordsMobileBot",
                };

                File.WriteAllLines(settingFilePath, settingsData);
            }

            string[] filelines = File.ReadAllLines(settingFilePath);
            foreach (string line in filelines)
            {
                string[] firstArray = line.Split('=');
                // Only the text before the second '=' is kept as the value. A line without '='
                // is passed over, and a key that appears twice keeps its last value.
                if (firstArray.Length < 2) { continue; }
                appSettings[firstArray[0]] = firstArray[1];
            }
        }

        public static T getSetting<T>(string Key) where T : System.IConvertible
        {
            if (!Config.appSettings.ContainsKey(Key))
            {
                // A missing key is stored as "False" and saved at once. For example,
                // getSetting<bool>("X") returns false and adds "X=False" to the file.
                setSetting(Key, false);
            }

            // ChangeType parses the stored text, so "360" becomes int 360 and "True" becomes bool
            // true. Text that cannot be parsed as T throws.
            return (T)System.Convert.ChangeType(appSettings[Key], typeof(T));
        }

        public static void setSetting(string Key, object Value, bool doSave = true)
        {
            // Storing ToString output means a bool is saved as "True" or "False", which
            // getSetting<bool> reads back.
            Config.appSettings[Key] = Value.ToString();
            if (doSave)
            {
                saveSettings();
            }
        }

        public static void saveSettings()
        {
            string settingFilePath = Path.Combine(getAppDirectory(), settingFileName);
            string[] settingsData = new string[Config.appSettings.Keys.Count];

            // Every entry is written, so values set with doSave false are saved on the next call
            // here.
            for(int i=0; i < Config.appSettings.Keys.Count; i++)
            {
                string key = appSettings.Keys.ElementAt(i);
                settingsData[i] = key + "=" + appSettings[key];
            }

            File.WriteAllLines(settingFilePath, settingsData);
        }
    }
}
