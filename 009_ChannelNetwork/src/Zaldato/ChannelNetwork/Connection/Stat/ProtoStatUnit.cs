/*
 * Records one request's channel, name and send time, and after End its end time and outcome, from
 * which the cost is derived.
 */
using Zaldato.DataCommon;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    public class ProtoStatUnit
    {
        private string channelId;
        private string protoUriStr;
        private long merTag;
        private double sendStartTime;
        private double sendEndTime;
        private bool sendSuccess;
        private string isp;
        private bool ignore;

        public ProtoStatUnit(string channelId, string protoUriStr, long merTag, double sendStartTime)
        {
            this.channelId = channelId;
            this.protoUriStr = protoUriStr;
            this.merTag = merTag;
            this.sendStartTime = sendStartTime;
        }

        /// <summary>
        /// Collector key: one collector per channel and request name.
        /// </summary>
        public string Key => channelId + "|" + protoUriStr;

        public string ChannelId => channelId;

        public string ProtoUri => protoUriStr;

        public double SendStartTime => sendStartTime;

        /// <summary>
        /// When true, ProtoStatHelper skips the unit instead of collecting it.
        /// </summary>
        public bool Ignore
        {
            get { return ignore; }
            set { ignore = value; }
        }

        public void End(double sendEndTime, bool success)
        {
            this.sendEndTime = sendEndTime;
            sendSuccess = success;
        }

        /// <summary>
        /// Meaningful only after End, because the end time is 0 until then. Example: start 1200 and
        /// end 1450 give 250.
        /// </summary>
        public double Cost => sendEndTime - sendStartTime;

        public bool Success => sendSuccess;
    }
}
