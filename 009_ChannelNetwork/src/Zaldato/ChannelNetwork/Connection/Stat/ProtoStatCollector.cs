using Zaldato.DataCommon;
using Newtonsoft.Json;

namespace Zaldato.ChannelNetwork.Connection.Stat
{
    /// <summary>
    /// Aggregates requests for one channel and protocol URI; the ushort counters wrap past 65535 if
    /// a period collects more.
    /// </summary>
    public class ProtoStatCollector
    {
        private string channelId;
        private string protoUriStr;
        private string merTag;
        private bool started;
        private ushort totalCount;
        private ushort failTotalCount;
        private ushort countDistA;
        /// <summary>
        /// Five buckets each keep a count and a summed value, so a bucket average is its total
        /// divided by its count.
        /// </summary>
        private ushort countDistB;
        private ushort countDistC;
        private ushort countDistD;
        private ushort countDistE;
        private ulong distATotal;
        private ulong distBTotal;
        private ulong distCTotal;
        private ulong distDTotal;
        private ulong distETotal;
    }
}
