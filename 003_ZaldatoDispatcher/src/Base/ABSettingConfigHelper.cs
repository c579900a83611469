/*
 * Fetches remote A/B settings through the setting library and copies them into the application's
 * static settings. doAppSettingInit sets up SettingsManager with request parameters, an hourly
 * auto-update, the nested request service and stats reporter, then hooks the library's log events
 * and registers settingListener. Each update the listener receives runs UpdateSettingValues, which
 * reads every key through getConfigValue into ABSettingData, ApplicationSettings and the log
 * module. It then runs UpdateAbFlagValues and any one-shot callback left by
 * updateSettingsImmediately(Action). The request service chooses HTTP or the in-app channel from
 * ZaldatoWindowSettingsChannelPolicy, and a successful cache read reported to the stats class
 * applies the cached values once before any network reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.ChannelNetwork;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.DataCommon;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using setting;
using LogHelper = Zaldato.CommonLog.LogHelper;
using SettingsManager = setting.SettingsManager;


namespace Zaldato.Dispatcher.Base
{
    /// <summary>
    /// All state is static, so every caller shares one initialized flag, one pending callback and
    /// one local-update flag for the life of the process.
    /// </summary>
    public class ABSettingConfigHelper
    {
        /// <summary>
        /// Read once when the type is initialized and copied into reqParams.isGrayEnv; a later
        /// change to IsABGray does not reach the setting library.
        /// </summary>
        public static readonly bool AB_GRAY_ENVIRMENT_ENABLE = Zaldato.DataCommon.ApplicationProperties.Instance.IsABGray;
        /// <summary>
        /// Written into every request body as "source" by createBody, on both the HTTP and the
        /// in-app channel.
        /// </summary>
        public static readonly int CONFIG_SOURCE = 4; // AB 配置请求的配置来源

        /// <summary>
        /// Becomes the single bizType entry of bizTypeList in createBody.
        /// </summary>
        private static readonly string SETTINGS_BIZ_CLIENT = "Business";

        public static readonly string GROUP_NAME_ZALDATO = "group_v2"; // AB 配置组 全部放到group_v2 里面

        /// <summary>
        /// Both URLs go to the setting library as grayUrl and onlineUrl; doRequest keeps only the
        /// path and query of whichever url it is handed.
        /// </summary>
        public static readonly string GRAY_URL = "https://gray-ab.abtest.example/abconfig/config/getClientConfigs";
        public static readonly string ONLINE_URL = "https://setting.abtest.example/abconfig/config/getClientConfigs";

        /// <summary>
        /// Becomes true only after updateSettingsImmediately returns without throwing; an exception
        /// leaves it false, so the next initUpdateSettingsImmediately call tries again.
        /// </summary>
        private static bool initialized = false;
        /// <summary>
        /// Holds 0 or 1. It is an int because Interlocked.Exchange needs one: the first caller
        /// swaps 0 for 1 and runs the local update, and every later caller gets 1 back and does
        /// nothing. It is never reset.
        /// </summary>
        private static int hasUpdateByLocal = 0;

        /// <summary>
        /// One-shot slot. updateSettingsImmediately(Action) fills it and HandleCallbackIfNeed
        /// empties it after the next listener update. A second call made before that update
        /// replaces the first callback, and the first callback never runs.
        /// </summary>
        private static Action settingsUpdateCallback;

        // 是否打开统计SDK的HttpQualityMonitor功能
        private static readonly Lazy<bool> httpQualityMonitorEnabled = new Lazy<bool>(
            () => getConfigValue(ABSettings.STAT_SDK_HTTP_QUALITY_SWITCH) == "1"
        );

        // AB配置自动更新监听器
        public class settingListener : SettingsUpdateListener
        {
            /// <summary>
            /// The order is deliberate: values first, then flags, then the callback. A callback can
            /// therefore read every field this update changed.
            /// </summary>
            public void onSettingsUpdate(SettingsData settingsData, JObject vidInfo)
            {
                // AB配置自动更新，处理配置变更的逻辑
                //更新配置项的值传入外部
                UpdateSettingValues();

                // vidInfo comes from the library together with the settings and is used only to
                // build ABSettingFlagsV2.
                UpdateAbFlagValues(vidInfo);

                // Runs last, so the caller of updateSettingsImmediately(Action) is notified only
                // after both stores are written.
                HandleCallbackIfNeed();
            }
        }

        /// <summary>
        /// Null when the upgrade switch is off. Otherwise it is the raw config string, which is
        /// whatever getSettingConfig returns for a missing key.
        /// </summary>
        public static string ZaldatoWindowTargetVersion
        {
            get
            {
                if (!ZaldatoWindowAbUpgradeEnable)
                    return null;

                return getConfigValue(ABSettings.ZALDATO_WINDOW_TARGET_VERSION);
            }
        }

        /// <summary>
        /// Only the exact string "1" enables it; "true", " 1" or a missing key all give false.
        /// Nothing is cached, so every read reflects the latest update.
        /// </summary>
        public static bool ZaldatoWindowAbUpgradeEnable
        {
            get { return getConfigValue(ABSettings.ZALDATO_WINDOW_AB_UPGRADE_ENABLE) == "1"; }
        }

        /// <summary>
        /// Uses the same gate as ZaldatoWindowTargetVersion, so the version and the feed URL are
        /// either both null or both taken from config.
        /// </summary>
        public static string ZaldatoWindowTargetFeedUrl
        {
            get
            {
                if (!ZaldatoWindowAbUpgradeEnable)
                    return null;

                return getConfigValue(ABSettings.ZALDATO_WINDOW_TARGET_FEED_URL);
            }
        }

        public static bool DebugABHttpEnable { get; set; }

        public static bool DebugABZaldatoEnable { get; set; }

        /// <summary>
        /// Must run before the other entry points here, because updateSettingsImmediately,
        /// scheduleUpdateTimingTask and getConfigValue all go through the SettingsManager
        /// configured here. An exception skips every step after it: if init throws, neither
        /// HandleLog nor settingListener is attached, and later updates no longer reach
        /// UpdateSettingValues.
        /// </summary>
        public static void doAppSettingInit()
        {
            try
            {
                // Carries the gray flag and both URLs. The library, not this class, decides which
                // URL a request uses.
                setting.SettingsConfig.ReqParams reqParams = new setting.SettingsConfig.ReqParams();
                reqParams.isGrayEnv = AB_GRAY_ENVIRMENT_ENABLE;
                reqParams.grayUrl = GRAY_URL;
                reqParams.onlineUrl = ONLINE_URL;

                // 初始化设置管理器
                SettingsManager.init(new SettingsConfig.Builder()
                    .requestParams(reqParams)                 // 设置请求参数  
                    .autoUpdate(true)                         // 开启自动更新
                    .autoUpdateInterval((long)TimeSpan.FromHours(1).TotalMilliseconds) // 设置自动更新间隔
                    .requestService(new settingRequestService()) // 设置请求服务
                    .settingStatics(new ZALDATOSettingStatics())        // 设置统计服务
                    .build());  // 构建设置管理器配置

                // Each call of doAppSettingInit adds one more handler, so every library log line
                // is written once per call that was made.
                setting.LogHelper.LogEvent += HandleLog;
                // 注册监听器
                SettingsManager.registerListener(new settingListener());

                // Written only after init and registration have both succeeded, so this line in
                // the log shows that setup completed.
                LogHelper.Info("deviceid: " + Zaldato.DataCommon.ApplicationSettings.Instance.Udid);
            }
            catch (Exception e)
            {
                // Only a fixed message is logged and the exception is dropped, so the cause of a
                // setup failure does not appear in the log.
                LogHelper.Error("ABSetting Init Error");
            }
        }

        /// <summary>
        /// The on/off switch sits behind a Lazy and is read once, on the first call. Later updates
        /// can change the monitor's JSON config but not whether the monitor is enabled; turning the
        /// switch from "1" to "0" takes effect only after a restart.
        /// </summary>
        private static void UpdateHttpQualityMonitorSettings()
        {
            if (!httpQualityMonitorEnabled.Value)
                return;

            string configJson = getConfigValue(ABSettings.STAT_SDK_HTTP_QUALITY_CONFIG);
            // The raw string is passed on unparsed and may be null when the key is absent.
            NetMarket.UpdateHttpQualityMonitorConfig(configJson);
        }

        /// <summary>
        /// Maps the six library levels one-to-one onto LogHelper. A level not listed in the switch
        /// is dropped without being logged.
        /// </summary>
        private static void HandleLog(object sender, setting.LogEventArgs e)
        {
            switch (e.Level)
            {
                case setting.LogEventArgs.LogLevelEnum.Debug:
                    LogHelper.Debug(e.Message);
                    break;
                case setting.LogEventArgs.LogLevelEnum.Info:
                    LogHelper.Info(e.Message);
                    break;
                case setting.LogEventArgs.LogLevelEnum.Warn:
                    LogHelper.Warn(e.Message);
                    break;
                case setting.LogEventArgs.LogLevelEnum.Trace:
                    LogHelper.Trace(e.Message);
                    break;
                case setting.LogEventArgs.LogLevelEnum.Error:
                    LogHelper.Error(e.Message);
                    break;
                case setting.LogEventArgs.LogLevelEnum.Fatal:
                    LogHelper.Fatal(e.Message);
                    break;
            }
        }

        /**
         * 登录成功后就收取相关逻辑保证初始化完成即可
         */
        public static void initUpdateSettingsImmediately()
        {
            try
            {
                // AB不会热更新，仅初始化设置一次即可
                if (initialized)
                    return;

                // Sets the flag only after this returns, so a throwing update leaves initialized
                // false. The exception is swallowed by the empty catch below.
                updateSettingsImmediately();
                initialized = true;
            }
            catch (Exception e)
            {
            }
        }

        /**
         * 后台主动触发AB配置更新
         */
        public static void updateSettingsImmediately()
        {
            // Does not touch settingsUpdateCallback, so a callback stored earlier by the other
            // overload still runs after the update this triggers.
            SettingsManager.updateSettings(true);
        }

        /**
         * 后台主动触发AB配置更新
         * @param callback 更新完成回调方法
         */
        public static void updateSettingsImmediately(Action callback)
        {
            // Stored before the request starts, so the listener can find it even if the update
            // arrives quickly.
            settingsUpdateCallback = callback;
            SettingsManager.updateSettings(true);
        }

        /**
         * 自动更新AB配置
         */
        public static void scheduleUpdateTimingTask()
        {
            // The schedule uses the auto-update settings given in doAppSettingInit:
            // TimeSpan.FromHours(1).TotalMilliseconds = 3,600,000 ms, cast to long.
            SettingsManager.scheduleUpdateTimingTask();
        }

        /// <summary>
        /// Reached only from ZALDATOSettingStatics.doStat after a successful "read_cache". The
        /// atomic swap makes sure that concurrent reports still run UpdateSettingValues only once.
        /// Network updates go through settingListener and are never blocked by this flag.
        /// </summary>
        private static void UpdateSettingValuesByLocalIfNeed()
        {
            if (Interlocked.Exchange(ref hasUpdateByLocal, 1) == 0)
            {
                UpdateSettingValues();
            }
        }

        /// <summary>
        /// Runs both on the local-cache path and on every listener update, so each step must hold
        /// up when repeated. Most switches are true only for exactly "1", so a missing key reads as
        /// false. Numeric keys use TryParse and mostly keep the previous value when parsing fails;
        /// PhotoUseNervSizeThreshold and ZaldatoWindowSettingCallsConfigGroup are the exceptions
        /// and reset to a default.
        /// </summary>
        private static void UpdateSettingValues()
        {
            // Reports a failure only. Because of the else-if, a missing APM dll is the only thing
            // reported even when the native dll is missing too; when both exist nothing is
            // reported here.
            if (!ApmFileUtils.checkIfApmDllFileExist())
            {
                ApmFileUtils.reportApmInitSuccess(false, "apm dll file not exist");
            }
            else if (!ApmFileUtils.checkIfNativeDllFileExist())
            {
                ApmFileUtils.reportApmInitSuccess(false, "native crash dll file not exist");
            }

            // An exact "1" is required; "0", an empty string or null all switch audio-info
            // reporting off.
            ABSettingData.ZaldatoReportAudioInfoEnable =
                getConfigValue(ABSettings.ZALDATO_WINDOW_REPORT_AUDIO_INFO_ENABLE) == "1";
            LogHelper.Info(string.Format("[ZALDATO_WINDOW_REPORT_AUDIO_INFO_ENABLE]{0}",
                ABSettingData.ZaldatoReportAudioInfoEnable));
            // 通话基础框架v2开关
            ABSettingData.ZaldatoAVWindowV2Enable =getConfigValue(ABSettings.ZALDATO_WIN_AV_WINDOW_V2_ENABLE) == "1";
            LogHelper.Info(string.Format("[ZALDATO_WIN_AV_WINDOW_V2_ENABLE]{0}", ABSettingData.ZaldatoAVWindowV2Enable));

            // 通话设备管理策略开关
            ABSettingData.ZaldatoWinAVDeviceManagementEnable =
                getConfigValue(ABSettings.ZALDATO_WIN_AV_DEVICE_MANAGEMENT_ENABLE) == "1";
            LogHelper.Info(string.Format("[ZALDATO_WIN_AV_DEVICE_MANAGEMENT_ENABLE]{0}",
                ABSettingData.ZaldatoWinAVDeviceManagementEnable));

            // 通话设备预检查开关
            ABSettingData.ZaldatoWinAVDevicePrecheckEnable =
                !String.Equals(getConfigValue(ABSettings.ZALDATO_WIN_AV_DEVICE_PRECHECK_ENABLE), "0");
            // Unlike the other switches, precheck defaults to on. String.Equals(null, "0") is
            // false, so a missing key gives true, and only an exact "0" disables it.
            LogHelper.Info(string.Format("[ZALDATO_WIN_AV_DEVICE_PRECHECK_ENABLE]{0}",
                ABSettingData.ZaldatoWinAVDevicePrecheckEnable));

            // 客户端apm开关及采样率配置
            ApmInitHelper.getInstance()
                .updateApmByConfigChange(getConfigValue(ABSettings.WINDOW_CRASH_SDK_ENABLE_CONFIG));

            // 上传日志到 AppCenter
            ApplicationSettings.Instance.CanLogAppCenter = getConfigValue(ABSettings.ZALDATO_WINDOW_LOG_APPCENTER_ENABLE) == "1";

            // 上传图片走Nerv (新) 0:老协议  1:nerv链路
            var zaldato_window_upload_photo_use_nerv = getConfigValue(ABSettings.ZALDATO_WINDOW_UPLOAD_PHOTO_USE_NERV);
            // The raw string is logged before the comparison, so the log shows what the config
            // held, not the resulting bool.
            LogHelper.Info($"[ZALDATO_WINDOW_UPLOAD_PHOTO_USE_NERV]{zaldato_window_upload_photo_use_nerv}");
            // This and the three Nerv switches after it follow one rule: only "1" selects the Nerv
            // path, and "0", a missing key or any other value selects the old protocol.
            ABSettingData.ZaldatoWindowUploadPhotoUseNerv = zaldato_window_upload_photo_use_nerv == "1";

            // 上传视频走Nerv (新) 0:老协议  1:nerv链路
            var zaldato_window_upload_video_use_nerv = getConfigValue(ABSettings.ZALDATO_WINDOW_UPLOAD_VIDEO_USE_NERV);
            LogHelper.Info($"[ZALDATO_WINDOW_UPLOAD_VIDEO_USE_NERV]{zaldato_window_upload_video_use_nerv}");
            ABSettingData.ZaldatoWindowUploadVideoUseNerv = zaldato_window_upload_video_use_nerv == "1";

            // 上传语音走Nerv (新) 0:老协议  1:nerv链路
            var zaldato_window_upload_audio_use_nerv = getConfigValue(ABSettings.ZALDATO_WINDOW_UPLOAD_AUDIO_USE_NERV);
            LogHelper.Info($"[ZALDATO_WINDOW_UPLOAD_AUDIO_USE_NERV]{zaldato_window_upload_audio_use_nerv}");
            ABSettingData.ZaldatoWindowUploadAudioUseNerv = zaldato_window_upload_audio_use_nerv == "1";
            
            // 下载走Nerv (新) 0:老协议  1:nerv链路
            var zaldato_window_download_use_nerv = getConfigValue(ABSettings.ZALDATO_WINDOW_DOWNLOAD_USE_NERV);
            LogHelper.Info($"[ZALDATO_WINDOW_DOWNLOAD_USE_NERV]{zaldato_window_download_use_nerv}");
            ABSettingData.ZaldatoWindowDownloadUseNerv = zaldato_window_download_use_nerv == "1";

            // 是否为受限国家
            var zaldato_window_is_ban_country = getConfigValue(ABSettings.ZALDATO_WINDOW_IS_BAN_COUNTRY);
            LogHelper.Info($"[ZALDATO_WINDOW_IS_BAN_COUNTRY]{zaldato_window_is_ban_country}");
            // A missing key gives false, so the ban-country flag is cleared on any update that
            // lacks it.
            ABSettingData.ZaldatoWindowIsBanCountry = zaldato_window_is_ban_country == "1";

            // 发送图片走Nerv的大小阈值（大于这个值的)
            var photo_use_nerv_size_threshold = getConfigValue(ABSettings.ZALDATO_WINDOW_PHOTO_USE_NERV_SIZE_THRESHOLD);
            // Only a positive long is accepted. "200" gives 200, while "0", "-5", "abc" or a
            // missing key all fall back to 115. The unit is decided by whoever reads
            // ABSettingData.PhotoUseNervSizeThreshold.
            long photoUseNervSizeThreshold;
            if (long.TryParse(photo_use_nerv_size_threshold, out photoUseNervSizeThreshold) && photoUseNervSizeThreshold > 0)
            {
                ABSettingData.PhotoUseNervSizeThreshold = photoUseNervSizeThreshold;
            }
            else
            {
                // 如果没有取到配置则默认115
                ABSettingData.PhotoUseNervSizeThreshold = 115;
            }

            LogHelper.Info($"[ZALDATO_WINDOW_PHOTO_USE_NERV_SIZE_THRESHOLD]{ABSettingData.PhotoUseNervSizeThreshold}");

            // 设置页配置链路
            int zaldato_window_settings_channel_policy = 0;
            // settingRequestService.request reads this value for every request. A failed parse
            // keeps the previous policy. A request made during an update still uses the policy
            // from the update before it.
            var settingsChannelPolicy = getConfigValue(ABSettings.ZALDATO_WINDOW_SETTINGS_CHANNEL_POLICY);
            if (int.TryParse(settingsChannelPolicy, out zaldato_window_settings_channel_policy))
            {
                ABSettingData.ZaldatoWindowSettingsChannelPolicy = zaldato_window_settings_channel_policy;
            }
            LogHelper.Info($"[ZALDATO_WINDOW_SETTINGS_CHANNEL_POLICY]{ABSettingData.ZaldatoWindowSettingsChannelPolicy}");

            int zaldato_window_settings_calls_config_group = 0;
            var settingCallsConfigGroup = getConfigValue(ABSettings.ZALDATO_WINDOW_SETTING_CALLS_CONFIG_GROUP);
            // Unlike the channel policy above, a failed parse resets the group to 0 rather than
            // keeping the old value.
            if (int.TryParse(settingCallsConfigGroup, out zaldato_window_settings_calls_config_group))
            {
                ABSettingData.ZaldatoWindowSettingCallsConfigGroup = zaldato_window_settings_calls_config_group;
            }
            else
            {
                ABSettingData.ZaldatoWindowSettingCallsConfigGroup = 0;
            }
            LogHelper.Info($"[ZALDATO_WINDOW_SETTING_CALLS_CONFIG_GROUP]{ABSettingData.ZaldatoWindowSettingCallsConfigGroup}");
            
            // 主题模式切换开关
            var zaldato_window_theme_mode_switch_enable = getConfigValue(ABSettings.ZALDATO_WINDOW_THEME_MODE_SWITCH_ENABLE);
            // Written into ApplicationSettings rather than ABSettingData, so readers of
            // ABSettingData will not see it.
            ApplicationSettings.Instance.ZaldatoWindowThemeModeSwitchEnable = zaldato_window_theme_mode_switch_enable == "1";
            LogHelper.Info($"[ZALDATO_WINDOW_THEME_MODE_SWITCH_ENABLE]{ApplicationSettings.Instance.ZaldatoWindowThemeModeSwitchEnable}");
            
            // 制作视频缩略图双线程
            int zaldato_window_make_video_thumb_mode = 0;
            var makeVideoThumbMode = getConfigValue(ABSettings.ZALDATO_WINDOW_MAKE_VIDEO_THUMB_MODE);
            // A failed parse keeps the previous mode, and it starts from ABSettingData's own
            // initial value.
            if (int.TryParse(makeVideoThumbMode, out zaldato_window_make_video_thumb_mode))
            {
                ABSettingData.ZaldatoWindowMakeVideoThumbMode = zaldato_window_make_video_thumb_mode;
            }
            LogHelper.Info($"[ZALDATO_WINDOW_MAKE_VIDEO_THUMB_MODE]{ABSettingData.ZaldatoWindowMakeVideoThumbMode}");
            
            // 防代理 cc 
            try
            {
                // The ?? "" keeps a null string away from DeserializeObject, which does not accept
                // one. If parsing throws, AntiNatProxyCC keeps its previous list and the raw
                // config string is logged.
                ApplicationSettings.Instance.AntiNatProxyCC = 
                    JsonConvert.DeserializeObject<List<string>>(getConfigValue(ABSettings.ANTI_PROXY_CC) ?? "");
            }
            catch (Exception e)
            {
                LogHelper.Error("[ANTI_PROXY_CC] parse error:" + getConfigValue(ABSettings.ANTI_PROXY_CC), e);
            }

            // Both IP settings are stored as raw strings, null included, with no parsing here.
            ApplicationSettings.Instance.ProxyDefaultIPs = getConfigValue(ABSettings.ANTI_PROXY_DEFAULT_IPS);
            ApplicationSettings.Instance.NormalDefaultIPs = getConfigValue(ABSettings.NORMAL_DEFAULT_IPS);
            ApplicationSettings.Instance.DataNetworkReportEnable = getConfigValue(ABSettings.DATA_NETWORK_REPORT_ENABLE) == "1";

            //HttpQualityMonitor配置更新并启用
            UpdateHttpQualityMonitorSettings();

            // xlog日志的开关 0不上报，1正常上传，2FTP上传，3都上传
            var enableXlog = getConfigValue(ABSettings.ZALDATO_WINDOW_ENABLE_XLOG);
            LogHelper.Info("[ZALDATO_WINDOW_ENABLE_XLOG]"+ enableXlog);
            // "3" ORs both flags, so XLogger and FtpLogger are both active. Any value not listed,
            // a missing key included, selects NoLogger, so a config without this key turns logging
            // off on every update.
            switch (enableXlog)
            {
                case "0":
                    LogHelper.LogModule = LogModuleEnum.NoLogger;
                    break;
                case "1":
                    LogHelper.LogModule = LogModuleEnum.XLogger;
                    break;
                case "2":
                    LogHelper.LogModule = LogModuleEnum.FtpLogger;
                    break;
                case "3":
                    LogHelper.LogModule = LogModuleEnum.XLogger|LogModuleEnum.FtpLogger;
                    break;
                default:
                    LogHelper.LogModule = LogModuleEnum.NoLogger;
                    break;
            }

            // Each of these signalling switches is true only for exactly "1" and is cleared when
            // the key is missing.
            ApplicationSettings.Instance.SignalComplexConnectEnable =
                getConfigValue(ABSettings.SIGNAL_COMPLEX_CONNECT) == "1";
            ApplicationSettings.Instance.StartChatCheckConnection =
                getConfigValue(ABSettings.START_CHAT_CHECK_CONNECTION) == "1";
            ApplicationSettings.Instance.SignalSupportHttplpEnable =
                getConfigValue(ABSettings.SIGNAL_SUPPORT_HTTPLP) == "1";
            ApplicationSettings.Instance.AvSignalingV2 =
                getConfigValue(ABSettings.AVSIGNALING_V2) == "1";
            LogHelper.Info($"[AVSIGNALING_V2]{ApplicationSettings.Instance.AvSignalingV2}");

            int avsignalingStatRate;
            // The sample rate changes only when the value parses as an int; otherwise the previous
            // rate stays.
            if (int.TryParse(getConfigValue(ABSettings.AVSIGNALING_STAT_RATE), out avsignalingStatRate))
            {
                ApplicationSettings.Instance.AvSignalingStatSampleRate = avsignalingStatRate;
            }

            // Written on every update, so a missing key turns the DNS option off.
            ApplicationSettings.Instance.ZaldatoDnsOpt =
                getConfigValue(ABSettings.IMODNS_OPT) == "1";

            // 远程配置包含在请求中，需要在登录前更新配置
            ApplicationSettings.Instance.ZaldatoDnsRemoteCdnOpt =
                getConfigValue(ABSettings.IMODNS_REMOTE_CDN_OPT) == "1";
            LogHelper.Info($"[IMODNS_REMOTE_CDN_OPT]{ApplicationSettings.Instance.ZaldatoDnsRemoteCdnOpt}");

            // The two interval settings below keep their previous value when parsing fails. An
            // int.TryParse miss still sets the local out value to 0, but that value is never
            // stored.
            int zaldato_window_show_update_window_interval = 0;
            var show_update_window_interval = getConfigValue(ABSettings.ZALDATO_WINDOW_SHOW_UPDATE_WINDOW_INTERVAL);
            if (int.TryParse(show_update_window_interval, out zaldato_window_show_update_window_interval))
            {
                ABSettingData.ZaldatoWindowShowUpdateWindowInterval = zaldato_window_show_update_window_interval;
            }
            LogHelper.Info($"[ZALDATO_WINDOW_SHOW_UPDATE_WINDOW_INTERVAL]{ABSettingData.ZaldatoWindowShowUpdateWindowInterval}");
            
            int zaldato_window_check_version_interval = 0;
            var check_version_interval = getConfigValue(ABSettings.ZALDATO_WINDOW_CHECK_VERSION_INTERVAL);
            if (int.TryParse(check_version_interval, out zaldato_window_check_version_interval))
            {
                ABSettingData.ZaldatoWindowCheckVersionInterval = zaldato_window_check_version_interval;
            }
            LogHelper.Info($"[ZALDATO_WINDOW_CHECK_VERSION_INTERVAL]{ABSettingData.ZaldatoWindowCheckVersionInterval}");
            
            // 替换IM:  0:旧代码 1:替换新代码
            int zaldato_window_replace_im_config = 0;
            // Parsed as an int and stored as is, so values other than 0 and 1 reach ABSettingData
            // unchanged.
            var replace_im_config = getConfigValue(ABSettings.ZALDATO_WINDOW_REPLACE_IM_CONFIG);
            if (int.TryParse(replace_im_config, out zaldato_window_replace_im_config))
            {
                ABSettingData.ZaldatoReplaceImConfig = zaldato_window_replace_im_config;
            }
            LogHelper.Info($"[ZALDATO_WINDOW_REPLACE_IM_CONFIG]{ABSettingData.ZaldatoReplaceImConfig}");
            
            // 二维码扫描方案
            var qrScanVersion = getConfigValue(ABSettings.ZALDATO_WINDOW_QR_SCAN_VERSION);
            // Overwritten only for a non-empty value, so removing the key from config leaves the
            // last scan version in place.
            if (!string.IsNullOrEmpty(qrScanVersion))
            {
                ApplicationSettings.Instance.QrScanVersion = qrScanVersion;
            }
            LogHelper.Info("[ZALDATO_WINDOW_QR_SCAN_VERSION]"+ApplicationSettings.Instance.QrScanVersion);

            int zaldatoWindowLocalInstantUploadEnable = 0;
            var localInstantUploadEnable =
                getConfigValue(ABSettings.ZALDATO_WINDOW_LOCAL_INSTANT_UPLOAD_ENABLE);
            // Parsed as an int and then compared with 1, so "1" and "01" both give true and "2"
            // gives false. A non-numeric value leaves the previous setting, unlike the
            // string-compared switches, where it gives false.
            if (int.TryParse(localInstantUploadEnable, out zaldatoWindowLocalInstantUploadEnable))
            {
                ABSettingData.ZaldatoLocalInstantUploadEnable = (zaldatoWindowLocalInstantUploadEnable == 1);
            }
            LogHelper.Info(
                $"[ZALDATO_WINDOW_LOCAL_INSTANT_UPLOAD_ENABLE]{ABSettingData.ZaldatoLocalInstantUploadEnable}");

            int zaldatoWindowLocalInstantUploadInterval;
            var localInstantUploadInterval =
                getConfigValue(ABSettings.ZALDATO_WINDOW_LOCAL_INSTANT_UPLOAD_INTERVAL);
            // The interval is accepted as parsed, with no range check, so zero or a negative value
            // is stored as given.
            if (int.TryParse(localInstantUploadInterval, out zaldatoWindowLocalInstantUploadInterval))
            {
                ABSettingData.ZaldatoLocalInstantUploadInterval = zaldatoWindowLocalInstantUploadInterval;
            }
            LogHelper.Info(
                $"[ZALDATO_WINDOW_LOCAL_INSTANT_UPLOAD_INTERVAL]{ABSettingData.ZaldatoLocalInstantUploadInterval}");

            int zaldatoWindowServerInstantUploadEnable = 0;
            var serverInstantUploadEnable =
                getConfigValue(ABSettings.ZALDATO_WINDOW_SERVER_INSTANT_UPLOAD_ENABLE);
            // Follows the same int-then-equals-1 rule as the local instant-upload switch above.
            if (int.TryParse(serverInstantUploadEnable, out zaldatoWindowServerInstantUploadEnable))
            {
                ABSettingData.ZaldatoServerInstantUploadEnable = (zaldatoWindowServerInstantUploadEnable == 1);
            }
            LogHelper.Info(
                $"[ZALDATO_WINDOW_SERVER_INSTANT_UPLOAD_ENABLE]{ABSettingData.ZaldatoServerInstantUploadEnable}");

            int zaldatoWindowFileHelperNervlinkEnable = 0;
            var fileHelperNervlinkEnable =
                getConfigValue(ABSettings.ZALDATO_WINDOW_FILEHELPER_NERVLINK_ENABLE);
            // Same rule: the value is parsed as an int, must equal 1 to enable, and keeps the
            // previous setting when parsing fails.
            if (int.TryParse(fileHelperNervlinkEnable, out zaldatoWindowFileHelperNervlinkEnable))
            {
                ABSettingData.ZaldatoFileHelperNervLinkEnable = (zaldatoWindowFileHelperNervlinkEnable == 1);
            }
            LogHelper.Info(
                $"[ZALDATO_WINDOW_FILEHELPER_NERVLINK_ENABLE]{ABSettingData.ZaldatoFileHelperNervLinkEnable}");

            // imo文件助手Nerv大小阈值
            int zaldatoServerInstantUploadSizeThreshold;
            var zaldatoServerUploadSizeThreshold = getConfigValue(ABSettings.ZALDATO_SERVER_INSTANT_UPLOAD_SIZE_THRESHOLD);
            // Unlike the photo threshold, there is no lower bound or default here. Any int,
            // including 0 or a negative number, is stored as given.
            if (int.TryParse(zaldatoServerUploadSizeThreshold, out zaldatoServerInstantUploadSizeThreshold))
            {
                ABSettingData.ZaldatoServerInstantUploadSizeThreshold = zaldatoServerInstantUploadSizeThreshold;
            }
            LogHelper.Info($"[ZALDATO_SERVER_INSTANT_UPLOAD_SIZE_THRESHOLD]{ABSettingData.ZaldatoServerInstantUploadSizeThreshold}");

            // 文件消息发送使用Nerv
            int zaldato_window_file_message_nerv_link_enable = 0;
            var fileMessageNervLinkEnable = getConfigValue(ABSettings.ZALDATO_WINDOW_FILE_MESSAGE_NERV_LINK_ENABLE);
            // Follows the same int-then-equals-1 rule, and a parse failure keeps the previous
            // value.
            if (int.TryParse(fileMessageNervLinkEnable, out zaldato_window_file_message_nerv_link_enable))
            {
                ABSettingData.ZaldatoFileMessageNervLinkEnable = zaldato_window_file_message_nerv_link_enable == 1;
            }
            LogHelper.Info($"[ZALDATO_WINDOW_FILE_MESSAGE_NERV_LINK_ENABLE]{ABSettingData.ZaldatoFileMessageNervLinkEnable}");
            
            // window端是否启用新的json解析
            var zaldatoWinNewJsonParseEnable = getConfigValue(ABSettings.ZALDATO_WIN_NEW_JSON_PARSE_ENABLE);
            // Written only when the value is non-empty, so a missing key keeps the previous state
            // instead of forcing false.
            if (!string.IsNullOrEmpty(zaldatoWinNewJsonParseEnable))
            {
                ABSettingData.ZaldatoWinNewJsonParseEnable = zaldatoWinNewJsonParseEnable == "1";
            }
            LogHelper.Info($"[ZALDATO_WIN_NEW_JSON_PARSE_ENABLE]{ABSettingData.ZaldatoWinNewJsonParseEnable}");
            
            // 短视频协议开关
            var zaldatoWinShortVideoProtocolEnable = getConfigValue(ABSettings.ZALDATO_WIN_SHORT_VIDEO_PROTOCOL_ENABLE);
            // The same non-empty guard applies: the short-video switch changes only when the key
            // has a value.
            if (!String.IsNullOrEmpty(zaldatoWinShortVideoProtocolEnable))
            {
                ABSettingData.ZaldatoWinShortVideoProtocolEnable = (zaldatoWinShortVideoProtocolEnable == "1");
            }
            LogHelper.Info($"[ZALDATO_WIN_SHORT_VIDEO_PROTOCOL_ENABLE]{ABSettingData.ZaldatoWinShortVideoProtocolEnable}");

            // 消息连续配置（硬修复）
            var checkMsgIsContinuousConfig = getConfigValue(ABSettings.CHECK_MSG_IS_CONTINUOUS_CONFIG);
            // There are three paths to CheckMsgIsContinuousConfig.Default: an empty value, JSON
            // that deserializes to null (the literal null), or a parse exception. The field is
            // therefore never left null after this block.
            if (!String.IsNullOrEmpty(checkMsgIsContinuousConfig))
            {
                try
                {
                    ABSettingData.MessageGapContinuousConfig = JsonConvert.DeserializeObject<CheckMsgIsContinuousConfig>(checkMsgIsContinuousConfig);
                    if (ABSettingData.MessageGapContinuousConfig == null)
                    {
                        ABSettingData.MessageGapContinuousConfig = CheckMsgIsContinuousConfig.Default;
                    }
                }
                catch (Exception e)
                {
                    ABSettingData.MessageGapContinuousConfig = CheckMsgIsContinuousConfig.Default;
                    LogHelper.Error("[CHECK_MSG_IS_CONTINUOUS_CONFIG] parse error:" + checkMsgIsContinuousConfig, e);
                }
            }
            else
            {
                ABSettingData.MessageGapContinuousConfig = CheckMsgIsContinuousConfig.Default;
            }
            // Logs the raw string rather than the parsed object, so a value that failed to parse
            // still shows up as it was received.
            LogHelper.Info($"[CHECK_MSG_IS_CONTINUOUS_CONFIG]{checkMsgIsContinuousConfig}");

            // 手机号长度配置
            var phoneNumberLengthConfig = getConfigValue(ABSettings.ZALDATO_WINDOW_PHONE_NUMBER_LENGTH_CONFIG);
            // Always left holding a non-null dictionary. For example, {"X":[10,11]} gives one
            // entry mapping "X" to a list of two ints, while an empty value, JSON null or a parse
            // error all give an empty dictionary.
            if (!String.IsNullOrEmpty(phoneNumberLengthConfig))
            {
                try
                {
                    ABSettingData.ZaldatoWindowPhoneNumberLengthConfig = JsonConvert.DeserializeObject<Dictionary<string, List<int>>>(phoneNumberLengthConfig) 
                                                                     ?? new Dictionary<string, List<int>>();
                }
                catch (Exception e)
                {
                    ABSettingData.ZaldatoWindowPhoneNumberLengthConfig = new Dictionary<string, List<int>>();
                    LogHelper.Error("[ZALDATO_WINDOW_PHONE_NUMBER_LENGTH_CONFIG] parse error:" + phoneNumberLengthConfig, e);
                }
            }
            else
            {
                ABSettingData.ZaldatoWindowPhoneNumberLengthConfig = new Dictionary<string, List<int>>();
            }

            int messageGapContinuousForegroundInterval;
            var continuousForegroundInterval = getConfigValue(ABSettings.CHECK_MSG_IS_CONTINUOUS_INTERVAL);
            // A failed parse keeps the previous foreground interval.
            if (int.TryParse(continuousForegroundInterval, out messageGapContinuousForegroundInterval))
            {
                ABSettingData.MessageGapContinuousForegroundInterval = messageGapContinuousForegroundInterval;
            }
            LogHelper.Info($"[CHECK_MSG_IS_CONTINUOUS_INTERVAL]{ABSettingData.MessageGapContinuousForegroundInterval}");
        }

        /// <summary>
        /// Scans the same public static string fields of ABSettings that getRequestConfigArray
        /// sends as keys, so the flags cover exactly the keys that were requested. For example,
        /// with keys K1, K2 and K3 and vidInfo {K1:"v1", K2:"v1", K3:""}, the result is
        /// {"flags":["v1"]}. Flag order follows the field order of reflection.
        /// </summary>
        private static void UpdateAbFlagValues(JObject vidInfo)
        {
            var flags = new List<string>();
            // 获取ABSettings中所有公开静态的字符串字段
            var constFields = typeof(ABSettings).GetFields(BindingFlags.Public | BindingFlags.Static)
                                                 .Where(f => f.FieldType == typeof(string))
                                                 .ToList();
            // 遍历所有字段，收集对应的flag值
            foreach (var field in constFields)
            {
                // GetValue(null) works only because the fields are static; it yields the key
                // string that the request sent.
                object key = field.GetValue(null);
                var value = vidInfo.Value<string>(key);
                // The Contains check de-duplicates, so a flag shared by several keys appears once.
                // Empty and missing values are skipped.
                if (!String.IsNullOrEmpty(value) && !flags.Contains(value))
                {
                    flags.Add(value);
                }
            }
            
            // With no flags, ABSettingFlagsV2 becomes an empty string rather than {"flags":[]}.
            if (flags.Count > 0)
            {
                // The anonymous type's property name becomes the JSON key "flags".
                var jsonString = JsonConvert.SerializeObject(new { flags });
                ApplicationSettings.Instance.ABSettingFlagsV2 = jsonString;
            }
            else
            {
                ApplicationSettings.Instance.ABSettingFlagsV2 = "";
            }
        }

        /// <summary>
        /// The callback is copied and the slot cleared before it is invoked. A callback that calls
        /// updateSettingsImmediately(Action) again can then store its successor without having it
        /// wiped afterwards.
        /// </summary>
        private static void HandleCallbackIfNeed()
        {
            if (settingsUpdateCallback != null)
            {
                Action callback = settingsUpdateCallback;
                settingsUpdateCallback = null;
                callback?.Invoke();
            }
        }

        // AB配置请求服务实现
        public class settingRequestService : RequestService
        {
            /// <summary>
            /// Policy 1 tries HTTP first and the in-app channel on retry; policy 2 does the
            /// reverse. Any other value, including a default 0, uses HTTP on both the first try and
            /// the retry. For example, under policy 2 a first attempt goes through
            /// Manager.Instance.Plug and a retry goes to doRequest.
            /// </summary>
            public void request(string url, bool isRetry, Action<SettingResponse, SettingChannel> callback)
            {
                if (ABSettingData.ZaldatoWindowSettingsChannelPolicy == 1)
                {
                    if (isRetry)
                    {
                        RequestByZaldato(callback);
                    }
                    else
                    {
                        RequestByHttp(url, callback);
                    }
                }
                else if (ABSettingData.ZaldatoWindowSettingsChannelPolicy == 2)
                {
                    if (isRetry)
                    {
                        RequestByHttp(url, callback);
                    }
                    else
                    {
                        RequestByZaldato(callback);
                    }
                }
                else
                {
                    RequestByHttp(url, callback);
                }
            }

            /// <summary>
            /// Synchronous: doRequest blocks until the response arrives or fails, and returns "" on
            /// failure. decodeSetting receives that "" and the callback runs on the calling thread.
            /// </summary>
            private void RequestByHttp(string url, Action<SettingResponse, SettingChannel> callback)
            {
                // 请求服务接口
                var response = SettingsManager.decodeSetting(doRequest(url), SettingChannel.http);
                callback(response, SettingChannel.http);
            }

            /// <summary>
            /// Asynchronous: the library's callback runs only from SuccessCallback once the in-app
            /// action answers. Only the start and the failure are reported here.
            /// </summary>
            private void RequestByZaldato(Action<SettingResponse, SettingChannel> callback)
            {
                Action<JToken> settingsResponseCallback = result =>
                {
                    // A null result or any status other than "success" goes down the failure path;
                    // the ?. guards against the null.
                    if (result?.Value<string>("status") == "success")
                    {
                        // The "result" field carries the settings JSON as a string and is decoded
                        // as if it had come from the in-app channel.
                        var success = SettingsManager.decodeSetting(result.Value<string>("result"), SettingChannel.zaldato);
                        callback(success, SettingChannel.zaldato);
                    }
                    else
                    {
                        LogHelper.Info(string.Format("ABSetting request: channel={0}, status=fail", SettingChannel.zaldato));
                        ZalteLioManager.Instance.ReadyReport(new SettingPostModule
                        {
                            action = "result",
                            isSuccess = false,
                            errorMessage = result?.Value<string>("message"),
                            postTime = (TimeHelper.GetTimeStamp()).ToString(),
                            channel = SettingChannel.zaldato.ToString()
                        }, false);
                        // 捞取失败通知ABSetting请求失败
                        SettingResponse failure = new SettingResponse();
                        // Only success is set, so the rest of the failure response keeps
                        // SettingResponse's defaults.
                        failure.success = false;
                        callback(failure, SettingChannel.zaldato);
                    }
                };
                // Built with the same createBody as the HTTP path, so both channels ask for the
                // same keys.
                var request = createBody();
                LogHelper.Info(string.Format("ABSetting request: channel={0}, status=start", SettingChannel.zaldato));
                ZalteLioManager.Instance.ReadyReport(new SettingPostModule
                {
                    action = "start",
                    isSuccess = true,
                    errorMessage = "",
                    postTime = (TimeHelper.GetTimeStamp()).ToString(),
                    channel = SettingChannel.zaldato.ToString()
                }, false);

                // The body travels in Str0. The response arrives later through
                // settingsResponseCallback, not as a return value.
                Manager.Instance.Plug.StartAction(ActionTypes.GetClientSettingConfigs, new ActionParamer
                {
                    // 入参作为HeaderJson使用
                    Str0 = request,
                    SuccessCallback = settingsResponseCallback,
                });
            }

            /// <summary>
            /// Returns "" on any exception, including the WebException that
            /// HttpWebRequest.GetResponse throws for error status codes. The failure is reported
            /// and logged before it returns.
            /// </summary>
            private string doRequest(string url)
            {
                string resultJsonStr = string.Empty;
                try
                {
                    ZalteLioManager.Instance.ReadyReport(new SettingPostModule
                    {
                        action = "start",
                        isSuccess = true,
                        errorMessage = "",
                        postTime = (TimeHelper.GetTimeStamp()).ToString(),
                        channel = SettingChannel.http.ToString()
                    }, false);
                    LogHelper.Info(string.Format("ABSetting request: channel={0}, status=start", SettingChannel.http));
                    // 创建http请求，将参数信息写入http的body中
                    // The request goes to the backend host setting, whatever host the url names.
                    var request = (HttpWebRequest)WebRequest.Create("http://" + ApplicationSettings.Instance.BackendHostName + new Uri(url).PathAndQuery);
                    request.ContentType = "application/json";
                    request.Method = "POST";
                    // Disposing the writer closes the request stream before GetResponse is called,
                    // and the body is not sent until that stream is closed.
                    using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                    {
                        string requestBody = createBody();
                        streamWriter.Write(requestBody);
                    }

                    // 获取response并返回
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    // Reads the whole body into one string for decodeSetting.
                    using (var resultStream = new StreamReader(response.GetResponseStream()))
                    {
                        resultJsonStr = resultStream.ReadToEnd();
                    }
                }
                catch (Exception e)
                {
                    ZalteLioManager.Instance.ReadyReport(new SettingPostModule
                    {
                        action = "result",
                        isSuccess = false,
                        errorMessage = $"{e}",
                        postTime = (TimeHelper.GetTimeStamp()).ToString(),
                        channel = SettingChannel.http.ToString()
                    }, false);
                    LogHelper.Info(string.Format("ABSetting request: channel={0}, status=fail", SettingChannel.http));
                    LogHelper.Error("setting " + e);
                }

                return resultJsonStr;
            }

            /// <summary>
            /// If an exception occurs partway through, the return value stays string.Empty, so a
            /// half-built body is never sent.
            /// </summary>
            private string createBody()
            {
                string bodyJsonString = string.Empty;
                // 组RequestBody的json串
                JObject rootJson = new JObject();
                try
                {
                    // UserId登录后有值未登录默认为1
                    if (string.IsNullOrEmpty(ZALDATO.Instance.User.Uid))
                    {
                        rootJson.Add("uid", "1");
                    }
                    else
                    {
                        rootJson.Add("uid", ZALDATO.Instance.User.Uid);
                    }

                    // IMO的 UDID
                    rootJson.Add("deviceid", ApplicationSettings.Instance.Udid);
                    // 客户端AppID
                    rootJson.Add("appid", 0);
                    // 客户端版本号
                    rootJson.Add("client_version", DataCommon.ApplicationProperties.Instance.Version.ToString());
                    //版本号code
                    rootJson.Add("client_version_code",
                        DataCommon.ApplicationProperties.Instance.Version.VersionCode());
                    // 国家码
                    rootJson.Add("country", ContactService.GetPhoneCountryCode());
                    // 渠道
                    rootJson.Add("platform", 4);
                    // 经度没有传0
                    rootJson.Add("lng", 0);
                    // 纬度
                    rootJson.Add("lat", 0);
                    // 客户端虚拟设备号字段，没有传""
                    rootJson.Add("hdid", "");
                    // 配置来源
                    rootJson.Add("source", CONFIG_SOURCE);
                    // IMO拉取group_v2
                    rootJson.Add("groupName", GROUP_NAME_ZALDATO);
                    // 客户端系统版本
                    rootJson.Add("os_version", Environment.OSVersion.Version.ToString());
                    // The channel is a fixed string for every request.
                    rootJson.Add("channel", getChannelName());

                    // 组bizTypeList
                    JArray bizTypeJsonArray = new JArray();
                    // Builds bizTypeList:[{bizType, groupInfoList:[{groupName, keyInfoList:[{key},
                    // …]}]}], which holds exactly one bizType and one group.
                    JObject typeJson = new JObject();
                    JArray groupArray = new JArray();
                    JObject groupJson = new JObject();
                    typeJson.Add("bizType", SETTINGS_BIZ_CLIENT);
                    // 每次拿全量的key列表
                    JArray bigJsonArray = getRequestConfigArray();
                    // The group name appears twice: once at the root and once inside bizTypeList.
                    // Both use GROUP_NAME_ZALDATO, so changing that constant keeps the two in
                    // step.
                    groupJson.Add("groupName", GROUP_NAME_ZALDATO);
                    groupJson.Add("keyInfoList", bigJsonArray);
                    groupArray.Add(groupJson);
                    typeJson.Add("groupInfoList", groupArray);
                    bizTypeJsonArray.Add(typeJson);
                    rootJson.Add("bizTypeList", bizTypeJsonArray);

                    // JToken.ToString() produces indented JSON. The line breaks are only
                    // whitespace to a JSON parser.
                    bodyJsonString = rootJson.ToString();
                }
                catch (Exception e)
                {
                    LogHelper.Error("setting createBody " + e.ToString());
                }

                return bodyJsonString;
            }

            private string getChannelName()
            {
                // 和后端确认，ZALDATO Windows的渠道名固定为imo_official_pc
                return "zaldato_official_pc";
            }

            /// <summary>
            /// Every non-null public static string field of ABSettings becomes one {"key": value}
            /// entry. Adding such a field to ABSettings therefore adds it to every request and to
            /// the UpdateAbFlagValues scan.
            /// </summary>
            private JArray getRequestConfigArray()
            {
                JArray keyInfoJsonArray = new JArray();
                // 获取ABSettings中所有公开静态的字符串字段
                var constFields = typeof(ABSettings).GetFields(BindingFlags.Public | BindingFlags.Static)
                                                     .Where(f => f.FieldType == typeof(string))
                                                     .ToList();

                // 遍历并输出所有公开静态的字符串字段及其值
                foreach (var field in constFields)
                {
                    object key = field.GetValue(null);
                    if (key != null)
                    {
                        JObject keyInfoJson = new JObject();
                        keyInfoJson.Add("key", key.ToString());
                        keyInfoJsonArray.Add(keyInfoJson);
                    }
                }

                return keyInfoJsonArray;
            }

            // 不会满足AB配置需求，不建议使用
            private JArray getRequestConfigArrayWithoutUid()
            {
                return null;
            }
        }

        // 统计服务类，调用BDS SDK统计接入方法
        public class ZALDATOSettingStatics : SettingStatics
        {
            /// <summary>
            /// Two titles are handled. The title is checked first and the runtime type second, and
            /// a title whose object has the wrong type returns silently.
            /// </summary>
            public void doStat(StatData data)
            {
                if (data == null || string.IsNullOrEmpty(data.title))
                    return;

                if (data.title == "postStatsData")
                {
                    if (!(data is PostStatsData))
                        return;

                    PostStatsData postData = data as PostStatsData;
                    ZalteLioManager.Instance.ReadyReport(new SettingPostModule
                    {
                        action = "result",
                        isSuccess = postData.isSuccess,
                        errorMessage = postData.errorMessage,
                        postTime = postData.postTime,
                        retryTime = postData.retryTime,
                        channel = postData.channel.ToString()
                    }, false);
                    LogHelper.Info(string.Format("ABSetting request: channel={0}, status={1}", postData.channel,
                        postData.isSuccess));
                }
                else if (data.title == "FileIOStatData")
                {
                    if (!(data is FileIOStatData))
                        return;

                    FileIOStatData ioData = data as FileIOStatData;
                    // Only a successful "read_cache" applies values locally, and only once through
                    // UpdateSettingValuesByLocalIfNeed. The I/O report below is sent for every
                    // file operation, success or not.
                    if (ioData.isSuccess && ioData.fileOperation == "read_cache")
                    {
                        UpdateSettingValuesByLocalIfNeed();
                    }

                    ZalteLioManager.Instance.ReadyReport(new SettingFileIOModule()
                    {
                        isSuccess = ioData.isSuccess,
                        errorMessage = ioData.errorMessage,
                        fileOperation = ioData.fileOperation,
                        path = ioData.path,
                        ioTime = ioData.ioTime
                    }, false);
                }
                else
                {
                    // Unknown titles are only logged and nothing is reported for them.
                    LogHelper.Info("SettingStatics title not match");
                }
            }
        }

        /// <summary>
        /// Every read in this class goes through here. A null or empty key returns null without
        /// calling the library; what a missing key returns is left to getSettingConfig, which is
        /// why callers compare with "1" or use TryParse.
        /// </summary>
        public static string getConfigValue(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            return setting.SettingsManager.getSettingConfig(key);
        }
    }
}
