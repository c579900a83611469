/*
 * Holds one camera-link action record whose properties are each tagged with the statistic field
 * name they are reported under, such as log_time or conv_id. IsGroup, IsCaller and IsVideo are int
 * markers that stay 0 unless set, and logTime and ErrorMsg also carry Copy attributes whose two
 * flags are in opposite order.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Models
{
    public class BaseCameraLinkActionModel : BaseModel
    {
        /// <summary>
        /// 时间戳
        /// </summary>
        [Copy(false, true)]
        [ZensalioDataStatistic(field: "log_time")]
        public string logTime { set; get; }

        /// <summary>
        /// 聊天ID
        /// </summary>
        [ZensalioDataStatistic(field: "conv_id")]
        public string ConvId { set; get; }
        /// <summary>
        /// 是否群聊
        /// </summary>
        [ZensalioDataStatistic(field: "is_group")]
        public int IsGroup { set; get; } = 0;
        /// <summary>
        /// 发起方ID
        /// </summary>
        [ZensalioDataStatistic(field: "buid")]
        public string Buid { set; get; }
        /// <summary>
        /// 是否是呼叫方
        /// </summary>
        [ZensalioDataStatistic(field: "is_caller")]
        public int IsCaller { set; get; } = 0;

        
        /// <summary>
        /// 是否视频电话
        /// </summary>
        [ZensalioDataStatistic(field: "is_video")]
        public int IsVideo { set; get; } = 0;
        
        /// <summary>
        /// Reported under trace_id. Like the other string properties, it stays null until a value
        /// is assigned.
        /// </summary>
        [ZensalioDataStatistic(field: "trace_id")]
        public string TraceId { set; get; }

        [Copy(true, false)]
        [ZensalioDataStatistic(field: "error_msg")]
        public string ErrorMsg { get; set; }
    }
}
