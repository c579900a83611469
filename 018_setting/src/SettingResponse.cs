/*
 * Result of decoding a settings reply: a success flag, the decoded app settings and the per-key
 * abflag values.
 */
using Newtonsoft.Json.Linq;

namespace setting
{
    public class SettingResponse
    {
        public bool success;
        public SettingsData settingsData;
        public JObject vidInfo;
    }
}
