/*
 * Static coordinator of the settings module. init stores the config and loads the last saved app
 * settings from disk into SETTINGS_CACHE. While the config is null, doUpdateSettings and doStat
 * bail out, so init has to run first. updateSettings, called directly or by the auto-update timer,
 * fetches through the configured RequestService. A successful response is cached, saved, passed to
 * ExposedManager and announced to each registered listener. decodeSetting turns the server's JSON
 * reply into a SettingResponse, and a flag, a queue and an AutoResetEvent line up later update
 * requests behind the running one.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using setting;
using System.Timers;

namespace setting
{
    public class SettingsManager
    {
        private static string TAG = "SettingsManager";

        /// <summary>
        /// volatile so that timer and thread-pool threads see the config written by init.
        /// </summary>
        private static volatile SettingsConfig sSettingsConfig;
        private static bool sConfigInit = false;
        private static List<SettingsUpdateListener> LISTENERS = new List<SettingsUpdateListener>();
        /// <summary>
        /// Both start at DateTime.MinValue, so the first non-immediate update passes both interval
        /// checks.
        /// </summary>
        private static DateTime sLastUpdateTime;
        private static DateTime sLastTryUpdateTime;

        /// <summary>
        /// Set by the first updateSettings call and not cleared anywhere in this class. From then
        /// on, each later request goes through tasksQueue.
        /// </summary>
        private static volatile bool sIsUpdating = false;

        private static SettingsCache SETTINGS_CACHE = new SettingsCache();
        private static Dictionary<string, string> settingConfig = new Dictionary<string, string>();
        private static List<string> keyInfoList = new List<string>();

        /// <summary>
        /// Signals that the running update has finished. doUpdateSettings sets it on each early
        /// return, on each outcome handled in the callback and on errors. The worker in
        /// StartSettingTask waits on it before running the next queued request.
        /// </summary>
        private static AutoResetEvent autoResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Holds the immediately flag of each update request made while an update is already marked
        /// as running.
        /// </summary>
        private static BlockingCollection<bool> tasksQueue = new BlockingCollection<bool>();
        private static System.Timers.Timer updateTimer;

        /// <summary>
        /// Replaces the config, then seeds the cache with the saved file's app settings and empty
        /// user settings without saving them again. A missing or unreadable file leaves an empty
        /// app settings object. The read_cache stat is posted whatever the file read returned.
        /// </summary>
        public static void init(SettingsConfig config)
        {
            LogHelper.Info(TAG + " begin init");
            sSettingsConfig = config;
            sConfigInit = true;
            JObject appJson = new JObject();
            JObject vidJson = new JObject();
            appJson = SettingFileHelper.getAllKeyValueFromDir();
            SETTINGS_CACHE.updateSettingsData(new SettingsData(appJson, vidJson), false);
            SettingFileHelper.postFileStat(true, "", "", "read_cache");
        }

        /**
         * A timing task that periodically updates the configuration
         */
        public static void scheduleUpdateTimingTask()
        {
            try
            {
                // Does nothing unless auto-update was enabled in the builder. A null config throws
                // here, and the catch only logs it.
                if (sSettingsConfig.isAutoUpdate())
                {
                    updateTimer = new System.Timers.Timer(sSettingsConfig.getAutoUpdateInterval());
                    // 绑定触发事件
                    updateTimer.Elapsed += new ElapsedEventHandler(updateTimingTask);
                    updateTimer.AutoReset = true; // 设置为true，则会重复执行
                    // Elapsed runs updateTimingTask on a thread-pool thread once per interval, and
                    // AutoReset keeps it repeating.
                    updateTimer.Start();
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(TAG + e.ToString());
            }
        }

        /**
         * cancel the timing task
         */
        public static void stopUpdateTimingTask()
        {
            // Stops the ticks but keeps the timer object.
            if (updateTimer != null)
            {
                updateTimer.Stop();
            }
        }

        /**
         * task body
         */
        public static void updateTimingTask(object source, ElapsedEventArgs e)
        {
            // Passes true, so timer ticks skip the update-gap and retry-gap checks.
            updateSettings(true);
        }

        /// <summary>
        /// True once init has run; nothing in this class resets it.
        /// </summary>
        public static bool checkSetConfig()
        {
            return sConfigInit;
        }

        /**
         * Register a listener that monitors the configuration update
         */
        public static void registerListener(SettingsUpdateListener listener)
        {
            LogHelper.Info("setting registerListener " + listener);
            // Duplicates are allowed, so a listener added twice is notified twice.
            LISTENERS.Add(listener);
        }

        /**
         * Remove the specified listener
         */
        public static void unregisterListener(SettingsUpdateListener listener)
        {
            // List.Remove removes only the first matching entry.
            LISTENERS.Remove(listener);
        }

        /// <summary>
        /// Starts a thread-pool loop that handles tasksQueue one request at a time. It takes a
        /// queued flag, waits for autoResetEvent to show that the previous update finished, then
        /// runs doUpdateSettings with zero retries. The loop runs until the queue is marked
        /// complete.
        /// </summary>
        private static void StartSettingTask()
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                while (!tasksQueue.IsCompleted)
                {
                    try
                    {
                        if (tasksQueue.TryTake(out bool immediately))
                        {
                            // The event resets as it releases this wait, so the next queued item
                            // also waits until the update started here signals.
                            autoResetEvent.WaitOne();

                            // Do update setting task
                            doUpdateSettings(immediately, 0);
                        }
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }
                    finally
                    {
                        // Pauses 100 ms between polls so the loop does not spin on an empty queue.
                        Thread.Sleep(100);
                    }
                }
            });
        }

        /**
         * Perform an update of configuration, Param -immediate is true means immediate execution
         */
        public static void updateSettings(bool immediately)
        {
            // The first call starts the worker and runs an update at once on the thread pool.
            // Calls made while sIsUpdating is set only enqueue their flag for that worker.
            if (!sIsUpdating)
            {
                sIsUpdating = true;
                // Clears any leftover signal, so the worker's first wait blocks until this update
                // completes.
                autoResetEvent.Reset();
                StartSettingTask();
                ThreadPool.QueueUserWorkItem(new WaitCallback(obj => { doUpdateSettings(immediately, 0); }));
            }
            else
            {
                tasksQueue.Add(immediately);
            }
        }

        /**
         * Get all settings in memory and return as JSONObject
         */
        public static SettingsData getSettings()
        {
            // Returns the cached object itself, not a copy. After init it is non-null, because
            // init always stores an object.
            return SETTINGS_CACHE.getSettingsData();
        }

        /**
         * Returns the JSONArray of the current key list
         */
        public static JArray getKeyInfoList()
        {
            // Wraps each key as an object; the keys "a" and "b" give [{"key":"a"},{"key":"b"}].
            JArray jsonArray = new JArray();
            foreach (string key in keyInfoList)
            {
                JObject jsonObject = new JObject();
                jsonObject.Add("key", key);
                jsonArray.Add(jsonObject);
            }
            LogHelper.Info("setting getKeyInfoList " + jsonArray);
            return jsonArray;
        }

        private static void doUpdateSettings(bool immediately, int retryTimes)
        {
            // Starts as the default DateTime so the variable is assigned on every path; the line
            // below sets the current local time.
            DateTime now = new DateTime();
            try
            {
                now = DateTime.Now;
                if (sSettingsConfig == null)
                {
                    LogHelper.Error("Settings config is null");
                    autoResetEvent.Set();
                    return;
                }

                bool isNetworkConnected = NetworkInterface.GetIsNetworkAvailable();
                // An immediate request skips both gaps. Otherwise, with the builder defaults, an
                // update needs more than one hour since the last success and more than two minutes
                // since the last attempt. For example, a call 90 minutes after a success but 1
                // minute after a failed attempt is skipped.
                bool canUpdating = immediately ? true : ((now - sLastUpdateTime).TotalMilliseconds > sSettingsConfig.getUpdateInterval());
                bool canRetry = immediately ? true : ((now - sLastTryUpdateTime).TotalMilliseconds > sSettingsConfig.getRetryInterval());

                // Skipped requests, including those made while no network interface is up, only
                // signal completion and are not rescheduled.
                if (isNetworkConnected && canUpdating && canRetry)
                {
                    // Refresh request parameter
                    SettingsConfig.ReqParams reqParams = sSettingsConfig.getReqParams();
                    // Checked before sLastTryUpdateTime is refreshed, so a missing ReqParams does
                    // not count as an attempt.
                    if (reqParams == null)
                    {
                        LogHelper.Error("Request parameters are null");
                        autoResetEvent.Set();
                        return;
                    }

                    // Refresh last time for updating
                    sLastTryUpdateTime = now;


                    // Get final url
                    string url = reqParams.isGrayEnv ? reqParams.grayUrl : reqParams.onlineUrl;

                    // Perform request
                    var requestService = sSettingsConfig.getRequestService();
                    if (requestService == null)
                    {
                        LogHelper.Error("Request service is null");
                        autoResetEvent.Set();
                        return;
                    }
                    // isRetry is true only on the second attempt. The callback runs on whichever
                    // thread the transport uses. It captures now, so a success records the time
                    // the attempt started.
                    requestService.request(url, retryTimes > 0, new Action<SettingResponse, SettingChannel>((response, channel) =>
                    {
                        try
                        {
                            // A null response is handled as a failure.
                            if (response != null && response.success)
                            {
                                LogHelper.Info("doUpdateSettings success");
                                // If response is not null and success, notify all listeners
                                notifySettingsUpdate(response);

                                // Refresh for last updating
                                sLastUpdateTime = now;

                                // Success is reported as code 200 together with the retry count
                                // that produced it, 0 or 1.
                                postNetStat(true, 200, "ok", retryTimes, channel);

                                autoResetEvent.Set();
                            }
                            else
                            {
                                // if fail, retry once
                                if (retryTimes >= 1)
                                {
                                    // After a failed second attempt the request ends here,
                                    // signalling completion without posting a failure stat.
                                    autoResetEvent.Set();
                                    return;
                                }

                                // retryTimes is this call's own copy, so incrementing it passes 1
                                // into the single retry. The retry runs the interval checks again
                                // with the same immediately flag. The first attempt has just set
                                // sLastTryUpdateTime, so a non-immediate retry fails the
                                // two-minute check and only signals.
                                Interlocked.Increment(ref retryTimes);
                                doUpdateSettings(immediately, retryTimes);
                            }
                        }
                        catch (Exception e)
                        {
                            LogHelper.Error("Callback handler failed:" + e.ToString());
                            autoResetEvent.Set();
                        }
                    }));
                }
                else
                {
                    autoResetEvent.Set();
                }
            }
            catch (Exception e)
            {
                LogHelper.Error("doUpdateSettings error:" + e.ToString());
                autoResetEvent.Set();
            }
        }

        /// <summary>
        /// Caches and saves the new data, replaces ExposedManager's vid info, then passes the
        /// cached snapshot to each listener with the response's vidInfo. If the response carries no
        /// settingsData, listeners receive the previous cache. An exception from one listener stops
        /// the remaining ones and reaches the callback's catch.
        /// </summary>
        private static void notifySettingsUpdate(SettingResponse response)
        {
            if (response.settingsData != null)
            {
                SETTINGS_CACHE.updateSettingsData(response.settingsData, true);
            }
            if (response.vidInfo != null)
            {
                ExposedManager.getInstance().updateVidInfo(response.vidInfo);
            }
            SettingsData settingsData = SETTINGS_CACHE.getSettingsData();
            foreach (SettingsUpdateListener listener in LISTENERS)
            {
                LogHelper.Info(TAG + " notifySettingsUpdate " + settingsData);
                listener.onSettingsUpdate(settingsData, response.vidInfo);
            }
        }

        /**
         * Gets the config data in the memory
         */
        public static String getSettingConfig(String key)
        {
            // A null or empty key returns null without touching the cache.
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            try
            {
                SettingsData settingsData = SETTINGS_CACHE.getSettingsData();
                // Each missing layer yields null, so a caller cannot tell an absent key from an
                // absent or empty cache.
                if (settingsData == null || settingsData.getAppSettings() == null || settingsData.getAppSettings().Count <= 0 || !settingsData.getAppSettings().ContainsKey(key))
                {
                    return null;
                }

                return settingsData.getAppSettings().Value<string>(key);
            }
            catch (Exception e)
            {
                LogHelper.Error(TAG + " " + e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Decodes with an empty group prefix, so keys are stored under their bare names.
        /// </summary>
        public static SettingResponse decodeSetting(string result, SettingChannel channel)
        {
            return decodeSetting(result, "", channel);
        }

        /// <summary>
        /// Parses a reply of the form {code, message, data:{configList,
        /// newConfigList:[{configList}]}}. success is true only for code 200. Any other code posts
        /// a failure stat with retry count 1, and a parse error is only logged. In every case it
        /// returns a non-null SettingsData and vidInfo, both empty when the code is not 200. The
        /// SettingsData has null user settings and a random token.
        /// </summary>
        public static SettingResponse decodeSetting(string result, string groupName, SettingChannel channel)
        {
            SettingResponse settingResponse = new SettingResponse();
            JObject appSetting = new JObject();
            JObject vidInfo = new JObject();
            try
            {
                JObject jObj = JObject.Parse(result);
                int code = jObj.Value<int>("code");
                string message = jObj.Value<string>("message");
                if (code == 200)
                {
                    settingResponse.success = true;
                    JObject data = jObj.Value<JObject>("data");
                    if (data != null)
                    {
                        JArray configList = data.Value<JArray>("configList");
                        // Top-level entries are decoded first, then each newConfigList group in
                        // order, and all of them go into the same two objects.
                        decodeConfigList(appSetting, vidInfo, configList, groupName, "");
                        JArray newConfigList = data.Value<JArray>("newConfigList");
                        if (newConfigList != null)
                        {
                            for (int i = 0; i < newConfigList.Count; i++)
                            {
                                JObject config = newConfigList[i].Value<JObject>();
                                if (config != null)
                                {
                                    JArray nConfigList = config.Value<JArray>("configList");
                                    decodeConfigList(appSetting, vidInfo, nConfigList, groupName, "");
                                }
                            }
                        }
                    }
                }
                else
                {
                    settingResponse.success = false;
                    postNetStat(false, code, message, 1, channel);
                }

            }
            catch (Exception e)
            {
                LogHelper.Error(TAG + " " + e.ToString());
                settingResponse.success = false;
            }
            settingResponse.settingsData = new SettingsData(appSetting, null);
            settingResponse.vidInfo = vidInfo;
            return settingResponse;
        }

        private static void decodeConfigList(JObject appSetting, JObject vidInfo, JArray configList, string groupName, string bizType)
        {
            try
            {
                if (configList != null)
                {
                    for (int i = 0; i < configList.Count; i++)
                    {
                        // Any exception raised while fetching an entry is caught below and skips
                        // the rest of this list. decodeConfigItem catches its own errors.
                        var configObj = configList[i].Value<JObject>();
                        decodeConfigItem(appSetting, vidInfo, configObj, groupName, bizType);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(TAG + " " + e.ToString());
            }
        }

        private static void decodeConfigItem(JObject appSetting, JObject vidInfo, JObject configObj, string groupName, string bizType)
        {
            try
            {
                int status = configObj.Value<int>("status");
                int from = configObj.Value<int>("from");
                string key = configObj.Value<string>("key");
                string value = configObj.Value<string>("value");
                string version = configObj.Value<string>("version");
                string abTestFlag = configObj.Value<string>("abflag");
                if (bizType == null)
                {
                    bizType = "";
                }

                // The stored key is groupName + bizType + key: group "g", an empty bizType and key
                // "timeout" give "gtimeout".
                string completeKey = groupName + bizType + key;

                // Only entries with status 1 enter the app settings. An entry with from 1 and a
                // non-empty abflag is recorded in vidInfo whatever its status.
                if (status == 1)
                {
                    // JObject.Add throws when the key is already present. The catch then logs it
                    // and also skips this entry's vidInfo step, so for a repeated key the first
                    // value is kept.
                    appSetting.Add(completeKey, value);
                }
                if (from == 1 && abTestFlag != null && abTestFlag.Length > 0)
                {
                    vidInfo.Add(completeKey, abTestFlag);
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(TAG + " " + e.ToString());
            }
        }

        private static void postNetStat(bool isSuccess, int rescode, string errorMessage, int retry, SettingChannel channel)
        {
            // retry records how many retries had been made for the request being reported.
            doStat(new PostStatsData
            {
                isSuccess = isSuccess,
                rescode = rescode,
                errorMessage = errorMessage,
                postTime = DateTime.Now.ToString("o"),
                retryTime = retry,
                channel = channel
            });
        }

        /// <summary>
        /// Forwards any stat to the host's SettingStatics. Before init, or when no sink is set, it
        /// logs a warning and drops the record. Exceptions thrown by the sink are logged rather
        /// than passed to the caller.
        /// </summary>
        public static void doStat(StatData data)
        {
            try
            {
                if (sSettingsConfig == null || sSettingsConfig.GetSettingStatics() == null)
                {
                    LogHelper.Warn(TAG + " the sSettingsConfig or stat is null");
                    return;
                }
                sSettingsConfig.GetSettingStatics().doStat(data);
            }
            catch (Exception e)
            {
                LogHelper.Error(TAG + " " + e);
            }
        }
    }
}
