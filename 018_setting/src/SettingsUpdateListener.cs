/*
 * Callback for hosts that want to be told after each successful update, receiving the cached
 * settings and that response's vidInfo.
 */
using Newtonsoft.Json.Linq;

namespace setting
{
    public interface SettingsUpdateListener
    {
        void onSettingsUpdate(SettingsData settingsData, JObject vidInfo);
    }
}
