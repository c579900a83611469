/*
 * Statistics record for one settings request. SettingsManager.postNetStat fills it with the
 * outcome, result code, message, retry count, channel and a round-trip local timestamp.
 */
using System;

namespace setting
{
    public class PostStatsData : StatData
    {
        public bool isSuccess { get; set; }
        public int rescode { get; set; }
        public String errorMessage { get; set; }
        public String postTime { get; set; }
        public int retryTime { get; set; }
        public SettingChannel channel { get; set; }

        protected override string getTitle()
        {
            return "postStatsData";
        }
    }
}
