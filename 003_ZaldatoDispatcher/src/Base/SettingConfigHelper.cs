/*
 * Sets up an A/B settings library and routes its callbacks back into the client. doAppSettingInit
 * configures the library's manager with both endpoints, hourly auto-update, a request service, a
 * stats sink and an update listener. initUpdateSettingsImmediately forces a first fetch and
 * records success in the static initialized flag. The request service POSTs a JSON description of
 * this client and hands the reply text to SettingsManager.decodeSetting. After each update the
 * listener runs doAfterConfigUpdated, which checks two DLL files before passing the crash SDK
 * switch to ApmInitHelper. The stats sink turns library statistics into report modules for
 * ZalteLioManager.
 */
using System;
using System.IO;
using System.Net;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Newtonsoft.Json.Linq;
using setting;
using LogHelper = Zaldato.CommonLog.LogHelper;

namespace Zaldato.Dispatcher.Base
{
    public class SettingConfigHelper
    {
        public static readonly int CONFIG_SOURCE = 4; //pc 上传配置分流渠道
        public static readonly string GROUP_NAME_ZALDATO = "group_v2"; //zaldato 指定分组
        
        public static readonly string GRAY_URL = "https://gray-gateway.example/abconfig/config/getIncrementConfigs";//灰度环境测试 API对应的HOST
        public static readonly string ONLINE_URL = "https://config-api.example/abconfig/config/getIncrementConfigs";//线上环境 API对应的HOST
     
        /// <summary>
        /// Becomes true only after updateSettingsImmediately returns without throwing, so a failed
        /// first update leaves it false and the next call tries again.
        /// </summary>
        private static bool initialized = false;

        //设置AB配置库
        public static void doAppSettingInit()
        {
            //setting 组件初始化 开始
            SettingsConfig.ReqParams reqParams = new SettingsConfig.ReqParams();
            reqParams.isGrayEnv = false; //隔离环境设置内部使用 如果是false 强制切换到线上环境

            //传入灰度测试服务器
            reqParams.grayUrl = GRAY_URL;//隔离环境设置内部使用
            //传入线上服务器
            reqParams.onlineUrl = ONLINE_URL; //隔离环境设置内部使用
           

            // The interval is in milliseconds: 60 * 60 * 1000 = 3,600,000. The request service and
            // the stats sink are the nested classes below.
            setting.SettingsManager.init(new setting.SettingsConfig.Builder()
           .requestParams(reqParams)
            .autoUpdate(true) //开启自动更新
            .autoUpdateInterval(60*60*1000) //一小时自动更新一次
            .requestService(new settingRequestService())  //设置下载数据接口的实现 //必须 传入组名groupName
            .settingStatics(new ZALDATOSettingStatics()) //数据上传接口 //必须 传入 fromType 和 configSource
            .build());


            // Registered after init; each update the manager reports reaches doAfterConfigUpdated
            // through this listener.
            SettingsManager.registerListener(new settingListener());
            //setting 组件初始化 结束
        }


        //client启动后，检查并更新一次配置
        public static void initUpdateSettingsImmediately()
        {
            // Any exception is swallowed before initialized is set, so the flag stays false and a
            // later call retries.
            try {
                if(initialized == true) {
                    return;
                }
                
                updateSettingsImmediately();
                initialized = true;
            }catch(Exception e) {

            }
        }

        /// <summary>
        /// Has no initialized guard, so every call asks the manager for an update.
        /// </summary>
        public static void updateSettingsImmediately()
        {
            LogHelper.Debug("setting updateSettingsImmediately");
            SettingsManager.updateSettings(true);
        }

        //启动下次的定时任务，上次的定时任务会被取消
        public static void scheduleUpdateTimingTask()
        {
            SettingsManager.scheduleUpdateTimingTask();
        }

        /// <summary>
        /// The checks run in order. A missing APM DLL is reported and stops before the native crash
        /// DLL is checked. The crash SDK config value is passed on only when both files exist.
        /// </summary>
        public static void doAfterConfigUpdated(SettingsData settingsData)
        {
            if (!ApmFileUtils.checkIfApmDllFileExist())
            {
                ApmFileUtils.reportApmInitSuccess(false, "apm dll file not exist");
                return;
            }

            if (!ApmFileUtils.checkIfNativeDllFileExist())
            {
                ApmFileUtils.reportApmInitSuccess(false, "native crash dll file not exist");
                return;
            }

            ApmInitHelper.getInstance().updateApmByConfigChange(getSettingConfig(ABSettings.WINDOW_CRASH_SDK_ENABLE_CONFIG));
        }

        /// <summary>
        /// A null or empty key returns null without asking the manager. Any other key returns
        /// whatever SettingsManager holds for it.
        /// </summary>
        public static string getSettingConfig(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            return SettingsManager.getSettingConfig(key);
        }

        /// <summary>
        /// Holds no state. It only forwards the library's callback to the static handler.
        /// </summary>
        public class settingListener : ABSettingConfigHelper.settingListener
        {
            public void onSettingsUpdate(SettingsData settingsData)
            {
                SettingConfigHelper.doAfterConfigUpdated(settingsData);
            }
        }

        /// <summary>
        /// The url comes from the settings library, and groupName is always GROUP_NAME_ZALDATO,
        /// which createBody also writes into the body.
        /// </summary>
        public class settingRequestService : ABSettingConfigHelper.settingRequestService
        {
            /// <summary>
            /// Fetch then decode. When doRequest fails it returns an empty string, and that string
            /// is still passed to decodeSetting.
            /// </summary>
            public SettingResponse request(String url)
            {
                return getSettingResponse(doRequest(url, GROUP_NAME_ZALDATO));
            }

            private SettingResponse getSettingResponse(string resultJson)
            {
                return SettingsManager.decodeSetting(resultJson, SettingChannel.http);
            }

            string doRequest(string url, string groupName)
            {
                // Stays empty if any step below throws, so the caller gets an empty string instead
                // of an exception.
                string response = string.Empty;
                try
                {
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                    httpWebRequest.ContentType = "application/json";
                    httpWebRequest.Method = "POST";

                    // The using block writes the body and disposes the writer before GetResponse
                    // is called, so the request is complete when the response is requested.
                    using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        string postBody = createBody(false);
                        streamWriter.Write(postBody);
                    }

                    // Reads the whole reply as text. A non-success HTTP status makes GetResponse
                    // throw a WebException, which is logged below and leaves the response empty.
                    using (var streamReader = new StreamReader(((HttpWebResponse)httpWebRequest.GetResponse()).GetResponseStream()))
                    {
                        response = streamReader.ReadToEnd();
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Error("setting " + e);
                }


                return response;
            }


            string createBody(bool withKeyInfoList)
            {
                string bodyStr = string.Empty;

                JObject body = new JObject();
                // If any value lookup below throws, the catch leaves bodyStr empty, and doRequest
                // then POSTs an empty body.
                try
                {
                    
                    // A client with no user id sends uid "1", so the body always carries a uid.
                    if (string.IsNullOrEmpty(ZALDATO.Instance.User.Uid))
                        body.Add("uid", "1");
                    else
                        body.Add("uid", ZALDATO.Instance.User.Uid);

                    body.Add("deviceid", ApplicationSettings.Instance.Udid);
                    body.Add("appid", 62);
                    body.Add("client_version", ApplicationProperties.Instance.Version.ToString());
                    body.Add("client_version_code", ApplicationProperties.Instance.Version.VersionCode());
                    body.Add("country", ContactService.GetPhoneCountryCode());
                    body.Add("platform", 4);
                    body.Add("lng", 0);
                    body.Add("lat", 0);
                    body.Add("hdid","");
                    body.Add("source", CONFIG_SOURCE);
                    body.Add("groupName", GROUP_NAME_ZALDATO);

                    // Uses the running OS version as Version.ToString() formats it, with
                    // dot-separated parts.
                    body.Add("os_version", Environment.OSVersion.Version.ToString());
                    body.Add("channel", getChannelName());

                    bodyStr = body.ToString();
                    LogHelper.Info("setting body " + bodyStr);
                }
                catch (Exception e)
                {
                    LogHelper.Error("setting createBody " + e);
                }

                return bodyStr;
            }


            /// <summary>
            /// A fixed channel string is written into every request body.
            /// </summary>
            private string getChannelName()
            {
                return "zaldato_official_pc";
            }

            private JArray getRequestConfigArray()
            {
                return null;
            }


            private JArray getRequestConfigArrayWithoutUid()
            {
                return null;
            }
        }

        /// <summary>
        /// Routes library statistics by title. Data is reported only when both the title and the
        /// runtime type match. Anything else is dropped.
        /// </summary>
        public class ZALDATOSettingStatics : SettingStatics
        {
            public void doStat(StatData data)
            {
                // Null data or an empty title returns silently, with no log line.
                if (data == null ||
                    String.IsNullOrEmpty(data.title))
                {
                    return;
                }

                if (data.title == "postStatsData")
                {
                    // A matching title on an object of another type returns without a report or a
                    // log line.
                    if (data is PostStatsData == false)
                    {
                        return;
                    }

                    PostStatsData postData = data as PostStatsData;

                    // Copies four fields of the post result into a new module. The same call with
                    // false is used for the file IO case below.
                    BaseManager<ZalteLioManager>.Instance.ReadyReport(new SettingPostModule()
                    {
                        isSuccess = postData.isSuccess,
                        errorMessage = postData.errorMessage,
                        postTime = postData.postTime,
                        retryTime = postData.retryTime
                    }, false);
                    return;
                }

                if (data.title == "FileIOStatData")
                {
                    if (data is FileIOStatData == false)
                    {
                        return;
                    }

                    FileIOStatData fileIOStatData = data as FileIOStatData;

                    // Copies five fields of the file operation into a new module.
                    BaseManager<ZalteLioManager>.Instance.ReadyReport(new SettingFileIOModule()
                    {
                        isSuccess = fileIOStatData.isSuccess,
                        errorMessage = fileIOStatData.errorMessage,
                        fileOperation = fileIOStatData.fileOperation,
                        path = fileIOStatData.path,
                        ioTime = fileIOStatData.ioTime
                    }, false);
                    return;
                }

                // Reached only when the title matches neither known title.
                LogHelper.Info("SettingStatics title not match");

            }
        }


    }
}
