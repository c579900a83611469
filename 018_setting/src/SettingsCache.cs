/*
 * Holds the current SettingsData in memory and, when asked, mirrors its app settings to disk
 * through SettingFileHelper.
 */
using System;

namespace setting
{
    public class SettingsCache
    {
        private SettingsData settingsData;

        /// <summary>
        /// Null input is ignored and the previous data is kept. The in-memory copy is replaced
        /// before the save check. As a result, data whose app settings are null or empty is still
        /// cached but is not written to the file.
        /// </summary>
        public void updateSettingsData(SettingsData settingsData, bool isSave)
        {
            if (settingsData == null)
            {
                LogHelper.Warn("updateSettingsData the data is null");
                return;
            }
            this.settingsData = settingsData;
            if (isSave)
            {
                var appSettings = settingsData.getAppSettings();
                if (appSettings == null || appSettings.Count <= 0)
                {
                    LogHelper.Warn("updateSettingsData the appSettings is null");
                    return;
                }
                LogHelper.Debug("updateSettingsData update data is " + appSettings?.ToString());
                SettingFileHelper.createOrUpdateSettingFile(appSettings.ToString());
            }
        }

        public SettingsData getSettingsData()
        {
            return settingsData;
        }
    }
}
