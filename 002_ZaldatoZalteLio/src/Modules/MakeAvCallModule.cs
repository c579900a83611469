/*
 * Adds the caller-side timestamps of one outgoing call to the base call record, along with a
 * free-text end reason. The timestamps are unsigned longs that stay 0 for any stage that is never
 * assigned.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic(EventId = "01000005")]
    public class MakeAvCallModule : AvCallModuleBase
    {
        [ZensalioDataStatistic(Key = "caller_start_ts")]
        public ulong CallStartTime { get; set; }
        [ZensalioDataStatistic(Key = "send_ack_ts")]
        public ulong SendAckTime { get; set; }
        [ZensalioDataStatistic(Key = "caller_callack_ts")]
        public ulong CallAckTime { get; set; }
        [ZensalioDataStatistic(Key = "caller_answered_ts")]
        public ulong CallAnsweredTime { get; set; }
        [ZensalioDataStatistic(Key = "caller_handle_stream_ts")]
        public ulong CallStreamTs { get; set; }
        [ZensalioDataStatistic(Key = "end_reason")]
        public string EndReason { get; set; }
    }
}
