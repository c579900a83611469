/*
 * Holds the fields for one received message under the code "05802019", with defaults applied by
 * property initializers when an object is built. It repeats several keys used by
 * SendMessageModule, such as "msg_buid" and "trace_id", but derives from BaseModule directly, so
 * no values or defaults are shared with that class.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic("05802019")]
    public class ReceiveImModule : BaseModule
    {
        [ZensalioDataStatistic(null, "stat_type")]
        public StatType Type { get; set; } = StatType.ReceiveIm;

        [ZensalioDataStatistic(null, "receive_type")]
        public ReceiveType ReceiveType { get; set; }

        /// <summary>
        /// Unlike SendMessageModule.TraceId, this property has no initializer, so it stays null
        /// until a caller assigns it.
        /// </summary>
        [ZensalioDataStatistic(null, "trace_id", null, true)]
        public string TraceId { get; set; }

        [ZensalioDataStatistic(null, "msg_type")]
        public string MsgType { get; set; }

        [ZensalioDataStatistic(null, "msg_buid")]
        public string MsgBuid { get; set; }

        [ZensalioDataStatistic(null, "ts_trace_start")]
        public string TsTraceStart { get; set; }

        [ZensalioDataStatistic(null, "encrypt")]
        public string Encrypt { get; set; } = "0";

        [ZensalioDataStatistic(null, "push_type")]
        public string PushType { get; set; } = "dispatch";
    }
}
