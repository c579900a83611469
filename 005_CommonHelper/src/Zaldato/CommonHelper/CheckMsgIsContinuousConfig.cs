using Newtonsoft.Json;

namespace Zaldato.CommonHelper
{
    /// <summary>
    /// 检查消息是否连续的配置
    /// </summary>
    public class CheckMsgIsContinuousConfig
    {
        /// <summary>
        /// 默认的配置
        /// </summary>
        public static CheckMsgIsContinuousConfig Default => new CheckMsgIsContinuousConfig()
        {
            IsEnable = false,
            StartupCheckInterval = 1 * 24 * 60 * 60,//24小时查询一次
            ConversationCheckInterval = 1 * 60 * 60,//1小时查询一次
            Limit = 1000,//每次最多1000条
            FilterNoneServerTs = true,//过滤掉未发送成功的消息
            MaxTsRemain = 50000,//检查消息是否连续时,消息之间的时间差超过,才认为是不连续的
            MessageGapEnable = false
        };

        /// <summary>
        /// 是否开启
        /// </summary>
        [JsonProperty("is_enable")]
        public bool IsEnable { get; set; }

        /// <summary>
        /// 是否开启差值检查
        /// </summary>
        [JsonProperty("message_gap_enable")]
        public bool MessageGapEnable { get; set; }

        /// <summary>
        /// 启动检查的间隔
        /// </summary>
        [JsonProperty("startup_check_interval")]
        public int StartupCheckInterval { get; set; }

        /// <summary>
        /// 会话检查的间隔
        /// </summary>
        [JsonProperty("conversation_check_interval")]
        public int ConversationCheckInterval { get; set; }

        /// <summary>
        /// 每次查询数量
        /// </summary>
        [JsonProperty("limit")]
        public int Limit { get; set; }

        /// <summary>
        /// 是否过滤MsgId==0的消息
        /// </summary>
        [JsonProperty("filter_none_server_ts")]
        public bool FilterNoneServerTs { get; set; }

        /// <summary>
        /// 不连续消息判定:当查询到的消息ts大于<see cref="MaxTsRemain"/>,才判定为不连续
        /// 除此之前的本地id和服务端id不一致,都判定为连续
        /// </summary>
        [JsonProperty("max_ts_remain")]
        public long MaxTsRemain { get; set; }
    }
}
