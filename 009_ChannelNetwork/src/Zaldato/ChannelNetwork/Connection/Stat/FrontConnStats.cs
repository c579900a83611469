/*
 * Defines the scenes that start a measured connection attempt, and the per-attempt record that
 * FrontConnStatHelper fills and turns into report fields.
 */
using System.Collections.Generic;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    public enum ZALDATOFrontConnStatScene
    {
        Front,
        Launch,
        ConnectNet
    }

    /// <summary>
    /// Holds one attempt. The network type is fixed at creation; the count, cost, result and reason
    /// are set by the helper before ToFields is called.
    /// </summary>
    public class ZALDATOFrontConnUnit
    {
        private string networkType;
        private int connectCount;
        private long costTime;
        private string result;
        private string reason;

        public ZALDATOFrontConnUnit(string networkType)
        {
            this.networkType = networkType;
        }

        public int ConnectCount
        {
            get { return connectCount; }
            set { connectCount = value; }
        }

        public long CostTime
        {
            get { return costTime; }
            set { costTime = value; }
        }

        public string Result
        {
            get { return result; }
            set { result = value; }
        }

        public string Reason
        {
            get { return reason; }
            set { reason = value; }
        }

        /// <summary>
        /// Returns a new dictionary on each call, so the caller can add its own keys; result and
        /// reason are null if they were never set.
        /// </summary>
        public Dictionary<string, string> ToFields()
        {
            return new Dictionary<string, string>
            {
                ["network_type"] = networkType,
                ["connect_count"] = connectCount.ToString(),
                ["cost"] = costTime.ToString(),
                ["result"] = result,
                ["reason"] = reason
            };
        }
    }
}
