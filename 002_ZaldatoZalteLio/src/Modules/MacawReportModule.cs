/*
 * Holds one call report as string and int properties, each tagged with the param_name it is
 * reported under. It declares no enums, so values such as call status and connection type are free
 * text chosen by the caller.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    [ZensalioDataStatistic("05001026")]
    public class MacawReportModule : BaseModule
    {
        /// <summary>
        /// 通话状态
        /// </summary>
        [ZensalioDataStatistic(param_name = "call_status")]
        public string CallStatus { get; set; }

        /// <summary>
        /// 连接类型
        /// </summary>
        [ZensalioDataStatistic(param_name = "connection_type")]
        public string ConnectionType { get; set; }

        /// <summary>
        /// 操作系统名与版本
        /// </summary>
        [ZensalioDataStatistic(param_name = "os")]
        public string OS { get; set; }

        /// <summary>
        /// 用户代理，含App版本，系统语言
        /// </summary>
        [ZensalioDataStatistic(param_name = "user_agent")]
        public string UserAgent { get; set; }

        /// <summary>
        /// SIM卡所在国家
        /// </summary>
        [ZensalioDataStatistic(param_name = "cc")]
        public string CountryCode { get; set; }

        /// <summary>
        /// 相关AB实验
        /// </summary>
        [ZensalioDataStatistic(param_name = "ab_str")]
        public string AbString { get; set; }

        /// <summary>
        /// AB实验[ANC]
        /// </summary>
        [ZensalioDataStatistic(param_name = "ab_first")]
        public int AbFirst { get; set; }

        /// <summary>
        /// CallEndreason is a free-text string reported under call_endreason and stays null until
        /// set, while AbFirst above defaults to 0.
        /// </summary>
        [ZensalioDataStatistic(param_name = "call_endreason")]
        public string CallEndreason { get; set; }
    }
}
