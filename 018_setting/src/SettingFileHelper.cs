/*
 * Persists the app settings as one UTF-8 JSON file at
 * ApplicationData/zaldato/settingconfig/zaldatoSettingConfig. getAllKeyValueFromDir reads and
 * parses it when SettingsManager.init runs. createOrUpdateSettingFile overwrites it after a
 * successful update. Both first call ensureDirectoryExist to create the folder chain. Read, write
 * and directory failures are logged and reported through postFileStat to SettingsManager.doStat
 * instead of being thrown, and callers get an empty JObject or a plain return.
 */
using Newtonsoft.Json.Linq;
using setting;
using System;
using System.IO;
using System.Text;

namespace setting
{
    public class SettingFileHelper
    {
        /// <summary>
        /// Resolved once, when the class is first used. Environment.GetFolderPath returns an empty
        /// string when the folder is unavailable, and ensureDirectoryExist treats that as failure.
        /// </summary>
        private static String appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        private static String zaldato = "zaldato";
        private static String settingConfigDir = "settingconfig";
        private static String fileName = "zaldatoSettingConfig";

        /// <summary>
        /// Returns a JObject, empty when the folder or file is missing or the content cannot be
        /// read or parsed. A successful read is reported as a "read" stat.
        /// </summary>
        public static JObject getAllKeyValueFromDir()
        {
            JObject jsonObject = new JObject();
            if (!ensureDirectoryExist())
            {
                postFileStat(false, getDirPath(), "Dir not exist", "read");
                return jsonObject;
            }
            
            try
            {
                var dirPath = getDirPath();
                String filePath = Path.Combine(getDirPath(), fileName);
                if (!File.Exists(filePath))
                {
                    LogHelper.Warn("getAllKeyValueFromDir filePath is not exist " + filePath);
                    postFileStat(false, filePath, "file not exist", "read");
                    return jsonObject;
                }
                
                String valueSetting = File.ReadAllText(filePath, Encoding.UTF8);
                LogHelper.Debug("getAllKeyValueFromDir valueSetting is " + valueSetting);
                // JObject.Parse throws on malformed JSON or a top-level array. The catch then
                // returns the still-empty object created at the start.
                jsonObject = JObject.Parse(valueSetting);
                postFileStat(true, filePath, "", "read");
                return jsonObject;
            }
            catch (Exception e)
            {
                LogHelper.Error(e.ToString());
                postFileStat(false, Path.Combine(getDirPath(), fileName), e.Message, "read");
            }
            return jsonObject;
        }

        /// <summary>
        /// Null or empty data returns early without posting a stat, so this method never writes an
        /// empty file.
        /// </summary>
        public static void createOrUpdateSettingFile(string settingData)
        {
            if (string.IsNullOrEmpty(settingData))
            {
                return;
            }

            if (!ensureDirectoryExist())
            {
                postFileStat(false, getDirPath(), "Dir not exist", "write");
                return;
            }

            try
            {
                String filePath = Path.Combine(getDirPath(), fileName);
                LogHelper.Info("createOrUpdateSettingFile filePath is " + filePath);
                if (!File.Exists(filePath))
                {
                    // The using disposes the FileStream from File.Create at once, so its handle is
                    // closed before WriteAllText opens the same path.
                    using (File.Create(filePath));
                }
                // Replaces the whole file content, so the file holds only the latest payload.
                File.WriteAllText(filePath, settingData, Encoding.UTF8);
                postFileStat(true, filePath, "", "write");
            }
            catch (Exception e)
            {
                LogHelper.Error(e.ToString());
                postFileStat(false, Path.Combine(getDirPath(), fileName), e.Message, "write");
            }
        }

        /// <summary>
        /// Creates ApplicationData/zaldato and then its settingconfig subfolder, in that order.
        /// When appDataPath is null or empty it returns false and creates nothing. Any IO or
        /// permission error is logged, posted as a "create" stat and also returns false.
        /// </summary>
        private static bool ensureDirectoryExist()
        {
            try {
                if (appDataPath == null || appDataPath.Length == 0) {
                    return false;
                }
                var zaldatoDirPath = Path.Combine(appDataPath, zaldato);
                if (!Directory.Exists(zaldatoDirPath)) {
                    Directory.CreateDirectory(zaldatoDirPath);
                }
                var settingConfigPath = Path.Combine(zaldatoDirPath, settingConfigDir);
                if (!Directory.Exists(settingConfigPath)) {
                    Directory.CreateDirectory(settingConfigPath);
                }
                return true;
            } catch (Exception e) {
                LogHelper.Error(e.ToString());
                postFileStat(false, getDirPath(), e.Message, "create");
            }
            return false;
        }

        /// <summary>
        /// Builds the settings folder path. If combining throws, for example when appDataPath is
        /// null, it reports a "create" stat and returns a settingconfig folder under the
        /// application base directory instead.
        /// </summary>
        private static String getDirPath()
        {
            try {
                return Path.Combine(Path.Combine(appDataPath, zaldato), settingConfigDir);
            } catch (Exception e) {
                LogHelper.Error(e.ToString());
                postFileStat(false, "", e.Message, "create");
            }  
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settingConfigDir);
        }
        /// <summary>
        /// Wraps the outcome in a FileIOStatData with an "o" (round-trip) local timestamp and
        /// forwards it to SettingsManager.doStat. Until init has set a config with a statistics
        /// sink, that call logs a warning and drops the record.
        /// </summary>
        internal static void postFileStat(bool isSuccess, string path, string errorMessage, string fileOperation)
        {
            SettingsManager.doStat(new FileIOStatData
            {
                isSuccess = isSuccess,
                path = path,
                errorMessage = errorMessage,
                ioTime = DateTime.Now.ToString("o"),
                fileOperation = fileOperation
            });
        }
    }
}
