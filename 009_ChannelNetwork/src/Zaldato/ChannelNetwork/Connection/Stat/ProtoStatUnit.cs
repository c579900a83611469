using Zaldato.DataCommon;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    /// <summary>
    /// Timing for one sent request; send times are doubles, so elapsed time is their difference.
    /// </summary>
    public class ProtoStatUnit
    {
        private string channelId;
        private string protoUriStr;
        private long merTag;
        private double sendStartTime;
        private double sendEndTime;
        private bool sendSucAsync;
        private string isp;
        /// <summary>
        /// Set to skip this unit in statistics.
        /// </summary>
        private bool ignore;
    }
}
