/*
 * Holds one set of app settings and user settings as JObjects, together with a token string and a
 * flag for whether the data came from the server. The getters return the held objects themselves.
 */
using Newtonsoft.Json.Linq;
using System;

namespace setting
{
    public class SettingsData
    {
        private string token;
        private bool fromServer;

        private JObject appSettings;
        private JObject userSettings;

        /// <summary>
        /// The token is the next non-negative int from a new Random, and the data is marked as from
        /// the server. SettingsManager uses this overload both for file-loaded data in init and for
        /// decoded replies in decodeSetting.
        /// </summary>
        public SettingsData(JObject appSettings, JObject userSettings)
        {
            Random random = new Random();
            this.appSettings = appSettings;
            this.userSettings = userSettings;
            this.token = random.Next().ToString();
            this.fromServer = true;
        }

        /// <summary>
        /// Stores every argument as given, with no null checks.
        /// </summary>
        public SettingsData(JObject appSettings, JObject userSettings, string token, bool fromServer)
        {
            this.appSettings = appSettings;
            this.userSettings = userSettings;
            this.token = token;
            this.fromServer = fromServer;
        }

        public JObject getAppSettings()
        {
            return appSettings;
        }

        public JObject getUserSettings()
        {
            return userSettings;
        }

        public string getToken()
        {
            return token;
        }

        public bool isFromServer()
        {
            return fromServer;
        }
    }
}
