/*
 * Bundles what SettingsManager needs: the request URLs, the RequestService transport, the
 * statistics sink and timing values. Builder.build creates instances after it rejects a missing
 * RequestService and fills in defaults. The constructor stores its arguments exactly as given. The
 * getters read straight from the held ReqParams and Extras objects, and getReqParams can return
 * null, which doUpdateSettings checks.
 */
using System;

namespace setting
{
    public class SettingsConfig
    {
        private ReqParams reqParams;
        private RequestService requestService;
        private Extras extras;
        private SettingStatics settingStatics;

        public SettingsConfig(ReqParams reqParams, RequestService requestService, Extras extras, SettingStatics settingStatics)
        {
            this.reqParams = reqParams;
            this.requestService = requestService;
            this.extras = extras;
            this.settingStatics = settingStatics;
        }

        public ReqParams getReqParams()
        {
            return reqParams;
        }

        public RequestService getRequestService()
        {
            return requestService;
        }

        public SettingStatics GetSettingStatics()
        {
            return settingStatics;
        }

        public String getStorageFactory()
        {
            return extras.storageDirPath;
        }

        /// <summary>
        /// Minimum gap in milliseconds since the last successful update, which doUpdateSettings
        /// checks for non-immediate requests. Builder always sets it to one hour.
        /// </summary>
        public long getUpdateInterval()
        {
            return extras.updateInterval;
        }

        /// <summary>
        /// Minimum gap in milliseconds since the last attempt, checked for non-immediate requests.
        /// Builder always sets it to two minutes.
        /// </summary>
        public long getRetryInterval()
        {
            return extras.retryInterval;
        }

        public bool isAutoUpdate()
        {
            return extras.autoUpdate;
        }

        /// <summary>
        /// Period in milliseconds of the timer started by SettingsManager.scheduleUpdateTimingTask.
        /// </summary>
        public long getAutoUpdateInterval()
        {
            return extras.autoUpdateInterval;
        }

        public String getId()
        {
            return extras.id;
        }

        private void setId(String id)
        {
            extras.id = id;
        }

        /// <summary>
        /// Selects the endpoint. doUpdateSettings requests grayUrl when isGrayEnv is true and
        /// onlineUrl otherwise. Neither URL is checked here.
        /// </summary>
        public class ReqParams
        {
            public bool isGrayEnv;
            public String grayUrl;
            public String onlineUrl;
        }

        /// <summary>
        /// Mutable holder for the id, storage path, auto-update flag and the intervals, which are
        /// all in milliseconds.
        /// </summary>
        public class Extras
        {
            public String id;
            public String storageDirPath;
            public long updateInterval;
            public long retryInterval;
            public bool autoUpdate;
            public long autoUpdateInterval;
        }

        public class Builder
        {
            /// <summary>
            /// 60 * 60 * 1000 ms is one hour; the retry default below, 2 * 60 * 1000 ms, is two
            /// minutes.
            /// </summary>
            private static long DEFAULT_AUTO_UPDATE_INTERVAL = 60 * 60 * 1000;
            private static long DEFAULT_UPDATE_INTERVAL = 60 * 60 * 1000;
            private static long DEFAULT_RETRY_INTERVAL = 2 * 60 * 1000;


            public ReqParams ReqParams { get; set; }
            public bool AutoUpdate { get; set; }
            public long AutoUpdateInterval { get; set; }
            public String StorageDirPath { get; set; }
            public RequestService RequestService { get; set; }
            public SettingStatics SettingStatics { get; set; }

            /// <summary>
            /// Each setter stores its value and returns the same builder, so calls can be chained
            /// before build.
            /// </summary>
            public Builder requestParams(ReqParams reqParams)
            {
                this.ReqParams = reqParams;
                return this;
            }

            public Builder autoUpdate(bool autoUpdate)
            {
                this.AutoUpdate = autoUpdate;
                return this;
            }

            public Builder autoUpdateInterval(long interval)
            {
                this.AutoUpdateInterval = interval;
                return this;
            }

            public Builder storageDirPath(String storageDirPath)
            {
                this.StorageDirPath = storageDirPath;
                return this;
            }

            public Builder requestService(RequestService requestService)
            {
                this.RequestService = requestService;
                return this;
            }

            public Builder settingStatics(SettingStatics settingStatics)
            {
                this.SettingStatics = settingStatics;
                return this;
            }

            /// <summary>
            /// A missing RequestService throws InvalidOperationException. A null storage path
            /// becomes empty, and a zero or negative auto-update interval becomes one hour:
            /// autoUpdateInterval(0) yields 3,600,000 ms. These defaults are also written back into
            /// the builder's properties. ReqParams and SettingStatics may stay null, the id starts
            /// empty, and the update and retry intervals are fixed at their defaults.
            /// </summary>
            public SettingsConfig build()
            {
                if (this.RequestService == null)
                {
                    throw new InvalidOperationException("RequestService can not null");
                }
                if (StorageDirPath == null)
                {
                    StorageDirPath = "";
                }
                if (AutoUpdateInterval <= 0)
                {
                    AutoUpdateInterval = DEFAULT_AUTO_UPDATE_INTERVAL;
                }
                Extras extras = new Extras();
                extras.storageDirPath = StorageDirPath;
                extras.id = "";
                extras.autoUpdate = AutoUpdate;
                extras.autoUpdateInterval = AutoUpdateInterval;
                extras.updateInterval = DEFAULT_UPDATE_INTERVAL;
                extras.retryInterval = DEFAULT_RETRY_INTERVAL;
                return new SettingsConfig(this.ReqParams, this.RequestService, extras, this.SettingStatics);
            }
        }
    }
}
