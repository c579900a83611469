/*
 * Base class for send-message records: it defines the step-status constants and the fields shared
 * by SendCommonMessageModule and SendMediaMessageModule. Stages such as trace start, forced trace
 * start, local store, rpc and rpc result each get a step string, a timestamp string and a detail
 * string. Their keys are built as step_, ts_ and detail_ followed by the stage name. Property
 * initializers run once for each new object: they draw random trace and message ids and read the
 * user state for TCP. A copy made with MemberwiseClone keeps those values instead of drawing new
 * ones.
 */
using Zaldato.ZalteLio.Attributes;
using Zaldato.CommonHelper;
using Zaldato.DataCommon;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// Not abstract, so it can be created directly; unlike both subclasses, its declaration carries
    /// no class-level attribute code.
    /// </summary>
    public class SendMessageModule : BaseModule
    {
        /// <summary>
        /// 发送消息步骤
        /// </summary>
        #region step
        public const string STEP_SUCCESS = "suc"; //发送消息步骤成功
        /// <summary>
        /// The step constants are plain strings, so they can be assigned directly to the string
        /// Step properties below; for example, StepRpc = STEP_SUCCESS stores "suc".
        /// </summary>
        public const string STEP_DEFAULT = "nop"; //默认值，（本应该执行但未执行，HttpSend后默认未初始化的步骤为nop）
        public const string STEP_EXIST = "1";    //本地数据库中是否存在md5相同的原图，step_check_obj 专用
        public const string STEP_NOT_EXIST = "0";    //本地数据库中是否存在md5相同的原图，step_check_obj 专用
        #endregion

        [ZensalioDataStatistic(null, "msg_buid")]
        public string MsgBuid { get; set; }//消息ID 
        [ZensalioDataStatistic(null, "msg_type")]
        public string MsgType { get; set; }//消息类型
        [ZensalioDataStatistic(null, "sender_ts")]
        public string SenderTs { get; set; }//发送时间，所有 PB 消息均保证携带的时间戳（单位：ms）

        //trace
        [ZensalioDataStatistic(null, "step_trace_start", null, true)]
        public string StepTraceStart { get; set; }

        /// <summary>
        /// Unlike its step and detail siblings, this property is tagged without the fourth true
        /// argument.
        /// </summary>
        [ZensalioDataStatistic(null, "ts_trace_start")]
        public string TsTraceStart { get; set; }

        [ZensalioDataStatistic(null, "detail_trace_start", null, true)]
        public string DetailTraceStart { get; set; }

        #region trace_start_force
        [ZensalioDataStatistic(null, "step_trace_start_force", null, true)]
        public string StepTraceStartForce { get; set; }

        [ZensalioDataStatistic(null, "ts_trace_start_force", null, true)]
        public string TsTraceStartForce { get; set; }

        [ZensalioDataStatistic(null, "detail_trace_start_force", null, true)]
        public string DetailTraceStartForce { get; set; }

        #endregion


        //local
        [ZensalioDataStatistic(null, "step_store_msg", null, true)]
        public string StepStoreMsg { get; set; }

        [ZensalioDataStatistic(null, "ts_store_msg", null, true)]
        public string TsStoreMsg { get; set; }

        [ZensalioDataStatistic(null, "detail_store_msg", null, true)]
        public string DetailStoreMsg { get; set; }


        //md5
        [ZensalioDataStatistic(null, "ts_md5_start", null, true)]
        public string TsMd5Start { get; set; }

        /// <summary>
        /// Start and end are kept as two separate timestamp strings; no duration between them is
        /// computed in this class.
        /// </summary>
        [ZensalioDataStatistic(null, "ts_md5_end", null, true)]
        public string TsMd5End { get; set; }

        [ZensalioDataStatistic(null, "md5_result", null, true)]
        public string Md5Result { get; set; }

        //rpc
        [ZensalioDataStatistic(null, "step_rpc", null, true)]
        public string StepRpc { get; set; }

        [ZensalioDataStatistic(null, "ts_rpc", null, true)]
        public string TsRpc { get; set; }

        [ZensalioDataStatistic(null, "detail_rpc", null, true)]
        public string DetailRpc { get; set; }

        //rpcresult
        [ZensalioDataStatistic(null, "step_rpc_result", null, true)]
        public string StepRpcResult { get; set; }

        [ZensalioDataStatistic(null, "ts_rpc_result", null, true)]
        public string TsRpcResult { get; set; }

        [ZensalioDataStatistic(null, "detail_rpc_result", null, true)]
        public string DetailRpcResult { get; set; }

        //other
        [ZensalioDataStatistic(null, "trace_id")]
        public string TraceId { get; set; } = Utils.GetRandomString(16);
        /// <summary>
        /// Like TraceId just above, each new object gets its own random string, here with argument
        /// 8 where TraceId uses 16, so two objects built separately get independent ids.
        /// </summary>
        [ZensalioDataStatistic(null, "msg_id")]
        public string MsgId { get; set; } = Utils.GetRandomString(8);
        [ZensalioDataStatistic(null, "single_online")]
        public string SingleOnline { get; set; }
        [ZensalioDataStatistic(null, "corrected_timestamp")]
        public string CorrectedTimestamp { get; set; }
        /// <summary>
        /// Evaluated once when the object is built: a user State of 1 gives "1" and any other value
        /// gives "0". Later state changes do not update it, and ZALDATO.Instance.User must be
        /// reachable at construction time.
        /// </summary>
        [ZensalioDataStatistic(null, "tcp")]
        public string TCP { get; set; } = ZALDATO.Instance.User.State == 1 ? "1" : "0";
        [ZensalioDataStatistic(null, "encrypt")]
        public string Encrypt { get; set; } = "0";
        [ZensalioDataStatistic(null, "share")]
        public string Share { get; set; } = "0";
        [ZensalioDataStatistic(null, "ffmpegError")]
        public string FFmpegError { get; set; }
        [ZensalioDataStatistic(null, "nervError")]
        public string NervError { get; set; }
        /// <summary>
        /// Preset to "0" like Encrypt and Share; a copy made by a subclass's ShallowCopy keeps
        /// whatever value the original held.
        /// </summary>
        [ZensalioDataStatistic(null, "resend")]
        public string Resend { get; set; } = "0";
        /// <summary>
        /// Start and finish of message creation are stored as two separate strings with no computed
        /// difference.
        /// </summary>
        [ZensalioDataStatistic(null, "ts_make_msg_start")]
        public string TsMakeMsgStart { get; set; }
        [ZensalioDataStatistic(null, "ts_make_msg_finish")]
        public string TsMakeMsgFinish { get; set; }
    }
}
