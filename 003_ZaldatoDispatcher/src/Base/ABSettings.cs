/*
 * Holds the key strings the Windows client uses to look up remotely delivered A/B settings. These
 * settings include on/off switches, numeric thresholds and intervals, and named parameter sets for
 * calls, signalling, uploads, logging and video encoding. The class has no state or logic of its
 * own: other code passes these strings to whatever reads the settings, so the string value, not
 * the constant name, is what must match. Keys come in several naming families (zaldato_window_,
 * zaldato_win_, a _win suffix, a win_ prefix, or bare names), and a lookup must use the exact
 * string. Renaming a constant only affects callers, but editing a string changes which setting is
 * read.
 */
using Newtonsoft.Json.Linq;

namespace Zaldato.Dispatcher.Base
{
    /// <summary>
    /// Every member is static readonly rather than const, so callers in other assemblies read the
    /// value at run time instead of copying it in when they compile; the cost is that these fields
    /// cannot be used as switch case labels or attribute arguments.
    /// </summary>
    public class ABSettings
    {
        /// <summary>
        /// The full crash SDK and the simplified native crash handler have separate keys, so one
        /// can be switched on while the other stays off.
        /// </summary>
        public static readonly string WINDOW_CRASH_SDK_ENABLE_CONFIG = "window_crash_sdk_enable_config"; //Crash sdk是否允许使用strategy
        public static readonly string SIMPLE_NATIVE_CRASH_HANDLER_ENABLED = "win_simple_native_crash_handler_enabled"; //简易版Native Crash sdk是否允许使用strategy

        //================================各个窗口之间的依赖，放在最上面 start==================================================

        public static readonly string ZALDATO_WINDOW_TARGET_VERSION = "zaldato_window_target_version";//更新窗口上下线配置:每个客户端依赖
        public static readonly string ZALDATO_WINDOW_AB_UPGRADE_ENABLE = "zaldato_window_ab_upgrade_enable"; //新版客户端更新弹窗：每个客户端依赖

        //================================各个窗口之间的依赖，放在最上面 end==================================================

        public static readonly string ZALDATO_WINDOW_TARGET_FEED_URL = "zaldato_window_target_feed_url"; //更新窗口地址:每个客户端依赖


        public static readonly string ZALDATO_WINDOW_LOG_APPCENTER_ENABLE = "zaldato_window_log_appcenter_enable"; //Window导入LogHelper插件是否开启:每个客户端依赖
        /// <summary>
        /// Download and each upload media type (photo, video, audio) have their own switch, so one
        /// transfer path can move to the new transport without the others.
        /// </summary>
        public static readonly string ZALDATO_WINDOW_DOWNLOAD_USE_NERV = "zaldato_window_download_use_nerv"; //使用nerve下载
        public static readonly string ZALDATO_WINDOW_UPLOAD_PHOTO_USE_NERV = "zaldato_window_upload_photo_use_nerv"; //图片使用nerve上传
        public static readonly string ZALDATO_WINDOW_UPLOAD_VIDEO_USE_NERV = "zaldato_window_upload_video_use_nerv"; //视频使用nerve上传
        public static readonly string ZALDATO_WINDOW_UPLOAD_AUDIO_USE_NERV = "zaldato_window_upload_audio_use_nerv"; //音频使用nerve上传
        public static readonly string ZALDATO_WINDOW_IS_BAN_COUNTRY = "zaldato_window_is_ban_country"; //是否属于被ban地区，某些国家需要v2协议才会返回多ip
        /// <summary>
        /// Only photos are split by size; video and audio have no matching threshold key in this
        /// class.
        /// </summary>
        public static readonly string ZALDATO_WINDOW_PHOTO_USE_NERV_SIZE_THRESHOLD = "zaldato_window_photo_use_nerv_size_threshold"; //图片的大小阈值，大小大于此值则使用nerv上传，小于阈值则使用http上传

        //============================The following are related configurations whitch generally consistent with Android

        /// <summary>
        /// 反代防封的cc配置
        /// countrycode:国家码，area：区域
        /// version: 版本标识，
        /// gw:默认网关：172.16.3.37，
        /// ip/port/protocol/logon/cc：目标服务器
        /// asr：手机号脱敏区间
        /// lg_client：是否为英文客户端
        /// proxy：添加<nat_proxy>标签，如果为空则不添加, "switch":"on","delay":0
        /// 由于未启用反向代理功能，默认的配置作为兜底配置正式服务器；当启用反向代理后，则当然下发配置优先
        /// </summary>
        public static readonly string ANTI_PROXY_CC = "key_antiban_nat_proxy_cc"; //grot下发默认的反代具体的cc：服务器，服务器，端口，协议，协议类型对应的那一套，比如tls,liglobal_test```

        /// <summary>
        /// 抗封禁 Normal模式，无反代情况下的默认服务器IP
        /// 对应java的Antiban#DEFAULT_IPS，具体的一些服务器ip:port，命名()
        /// </summary>
        public static readonly string NORMAL_DEFAULT_IPS = "key_antiban_normal_default_ip"; //信令的备选ip,

        /// <summary>
        /// 抗封禁 反代模式下的默认服务器IP
        /// 对应java的Antiban#ANTI_PROXY_DEFAULT_IPS，具体的一些服务器ip:port，命名```
        /// </summary>
        public static readonly string ANTI_PROXY_DEFAULT_IPS = "key_antiban_nat_proxy_default_ip"; //备选ip:port

        /// <summary>
        /// The constant name says ENABLE but the key string says percent; callers go by the string,
        /// and per the comment a value of 1 turns reporting on. From here through
        /// IMODNS_REMOTE_CDN_OPT every key ends in _win, and the lookup must include that suffix.
        /// </summary>
        public static readonly string DATA_NETWORK_REPORT_ENABLE = "data_network_report_percent_win"; //网络质量上报开关, 当ab值是1的时候，就是开启上报开关
        public static readonly string STAT_SDK_HTTP_QUALITY_SWITCH = "stat_sdk_http_quality_switch_win";
        public static readonly string STAT_SDK_HTTP_QUALITY_CONFIG = "stat_sdk_http_quality_config_win";
        public static readonly string SIGNAL_COMPLEX_CONNECT = "signal_complex_connect_win"; //ab:信令复杂连接配置 HTTP/2 + 复杂连接信令配置
        public static readonly string START_CHAT_CHECK_CONNECTION = "start_chat_check_connection_win"; //发起通话之前没有信令连接时，是否检测信令连接
        public static readonly string SIGNAL_SUPPORT_HTTPLP = "signal_support_httplp_win"; //Grot 参数，以下简称 HttpLp，是否支持单端口单向信令通道
        public static readonly string AVSIGNALING_V2 = "avsignaling_v2_win"; //n->1模式下,是否使用av_signaling协议:WIN平台是否使用avsinagling v2
        /// <summary>
        /// The value is a fraction, not a percent: the 0.025 named in the comment is 25 in every
        /// 1000, and the later 0.01 would be 10 in every 1000.
        /// </summary>
        public static readonly string AVSIGNALING_STAT_RATE = "avsignaling_stat_sample_rate_win"; //ab:信令抽样比率：Grot信令下发的暂定win端0.025，持续观察信令稳定性，稳定的话后续修改为0.01

        /// <summary>
        /// The two IMODNS keys cover separate steps, the direct-connect fallback after a failed
        /// fast ping and the CDN optimisation, so each can be switched on its own.
        /// </summary>
        public static readonly string IMODNS_OPT = "imodns_opt_win"; //后台下发的ip进行ping测试,在快速ping阶段失败的情况下,尝试直接建立连接
        public static readonly string IMODNS_REMOTE_CDN_OPT = "imodns_remote_cdn_opt_win"; //下发的cdn进行优化
        public static readonly string ZALDATO_WINDOW_SETTINGS_CHANNEL_POLICY = "zaldato_window_settings_channel_policy"; //控制注销并清除登录数据格式
        public static readonly string ZALDATO_WINDOW_SETTING_CALLS_CONFIG_GROUP = "zaldato_window_setting_calls_config_group"; //呼叫逻辑控制分组取值
        public static readonly string ZALDATO_WINDOW_THEME_MODE_SWITCH_ENABLE = "zaldato_window_theme_mode_switch_enable"; //控制显示语言的切换开关功能
        /// <summary>
        /// Per its comment the value is a mode name (normal or opt) rather than a boolean, so the
        /// code that reads it compares strings.
        /// </summary>
        public static readonly string ZALDATO_WINDOW_MAKE_VIDEO_THUMB_MODE = "zaldato_window_make_video_thumb_mode"; //视频制作视频缩略图方式，取值normal&opt
        /// <summary>
        /// The ZENSALIO_AB_ keys carry no platform suffix or prefix, so they are named exactly as
        /// the server sends them.
        /// </summary>
        public static readonly string ZENSALIO_AB_AUDIO_BR_IN_VIDEO_CALL_CONFIG = "audio_in_video_bwe_params"; //音频编码优化
        /// <summary>
        /// The V2 parameters have their own key beside the first version's, so both can be
        /// delivered at once and the reading code chooses which to use.
        /// </summary>
        public static readonly string ZENSALIO_AB_AUDIO_BR_IN_VIDEO_CALL_V2_CONFIG = "audio_in_video_bwe_v2_params"; //音频编码优化
        public static readonly string ZENSALIO_AB_VIDEO_NEW_JITTER = "video_new_jitter_params"; //视频新Jitter
        public static readonly string ZENSALIO_AB_VIDEO_JITTER_DECODETIME_OPT = "video_jitter_decodetime_opt_params"; //Jitter调整限制
        public static readonly string ZENSALIO_AB_VIDEO_JITTER_REPLAY = "video_jitter_replay_params"; //Jitter重播策略
        public static readonly string ZENSALIO_AB_VIDEO_JITTER_REF_AUDIO = "video_jitter_ref_audio"; //Jitter参考时间戳
        public static readonly string ZENSALIO_AB_VIDEO_DISPLAY_DELAY = "video_display_delay"; //视频跳帧
        public static readonly string ZENSALIO_AB_VIDEO_2ACK_SBWE_PARAMS = "video_2ack_sbwe_params"; //编码参数调优
        public static readonly string ZENSALIO_AB_AUDIO_ARQ_FEC_PROTOCAL_PARAMS = "audio_arq_fec_protocal_params"; //AUDIO–ARQ-FEC-PROTOCAL抗保优化
        public static readonly string ZENSALIO_AB_AUDIO_HARQ_OPT_V2_PARAMS = "audio_harq_opt_v2_params"; //Audio_HARQ保活优化
        public static readonly string ZENSALIO_AB_AUDIO_INITIATIVE_RETRANS_PARAMS = "audio_initiative_retrans_params"; //主动保活
        public static readonly string ZENSALIO_AB_AUDIO_HARQ_AV_PARAMS = "audio_harq_av_params"; //音视频保活策略优化
        /// <summary>
        /// These four keys split two ways, bwe versus sbwe and default versus _tcp, giving separate
        /// parameters for each combination.
        /// </summary>
        public static readonly string ZENSALIO_AB_AUDIO_BWE_MULTI_LEVEL_V2_CONFIG = "audio_bwe_multi_level_v2_params"; //分级秘钥离散化优化
        public static readonly string ZENSALIO_AB_AUDIO_BWE_MULTI_LEVEL_V2_TCP_CONFIG = "audio_bwe_multi_level_v2_tcp_params"; //分级秘钥离散化优化TCP
        public static readonly string ZENSALIO_AB_AUDIO_SBWE_MULTI_LEVEL_V2_CONFIG = "audio_sbwe_multi_level_v2_params"; //sbwe秘钥多级离散化优化
        public static readonly string ZENSALIO_AB_AUDIO_SBWE_MULTI_LEVEL_V2_TCP_CONFIG = "audio_sbwe_multi_level_v2_tcp_params"; //sbwe秘钥多级离散化优化TCP
        public static readonly string ZENSALIO_AB_AUDIO_SBWE_CONFIG = "audio_sbwe_params"; //AUDIO 音频M_ID优化
        public static readonly string ZENSALIO_AB_AUDIO_INIT_GRADE_CONFIG = "audio_init_grade_params"; //音频初始码率优化
        public static readonly string ZENSALIO_AB_NO_VIDEO_OPTIMIZE_SEND_CLIENT_PARAMS = "no_video_optimize_of_send_client_params"; //无视频优化策略
        public static readonly string ZENSALIO_AB_AUDIO_JITTER_DYNAMIC_PARAMS = "audio_jitter_dynamic_params"; //音频Jitter动态调整
        public static readonly string ZENSALIO_AB_AUDIO_JITTER_SPEED_FATOR_OPT_PARAMS = "audio_jitter_speed_fator_opt_params"; //音频jitter调速优化
        public static readonly string ZENSALIO_AB_AUDIO_JITTER_NETEQ_OPT_PARAMS = "audio_jitter_neteq_opt_params"; //音频Neteq优化
        public static readonly string ZENSALIO_AB_VIDEO_CAPTURE_FRAME_OPT_PARAMS = "video_cap_frame_opt_params"; //视频采集帧率动态调整
        public static readonly string ZENSALIO_AB_VIDEO_RES_OPT_PARAMS = "video_res_opt_params"; //音视频多服务器优化
        public static readonly string ZENSALIO_AB_MULTI_SERVER_OPTIMIZE_PARAMS = "multi_server_optimize_params"; //多服务器优化
        public static readonly string ZENSALIO_AB_MULTI_PROTOCOL_OPTIMIZE_V2_PARAMS = "multi_protocol_optimize_v2_params"; //多上传协议优化V2
        public static readonly string ZENSALIO_AB_PC_AUDIO_REGET_STRATEGY_OPTIMIZE = "pc_audio_reget_strategy_optimize"; //Win+Mac Audio ReGet策略优化
        /// <summary>
        /// The name and the string disagree: the constant says ENABLE_XLOG while the key is
        /// zaldato_win_use_log_helper. The comment says it picks between two loggers, so only the
        /// code that reads it shows which value selects which.
        /// </summary>
        public static readonly string ZALDATO_WINDOW_ENABLE_XLOG = "zaldato_win_use_log_helper"; //win使用LogUtil还是xlog的开关
        public static readonly string ZALDATO_WIN_AV_WINDOW_V2_ENABLE = "zaldato_win_av_window_v2_enable"; //大小视频窗口管理是否打开
        /// <summary>
        /// The v1 and v3 probe parameters use separate keys; this class has no v2 key for them.
        /// </summary>
        public static readonly string ZENSALIO_AB_ANSWERED_PROBE_OPT_PARAMS = "answered_probe_opt_params"; //大视频被叫侧接听探测优化
        public static readonly string ZENSALIO_AB_ANSWERED_PROBE_OPT_V3_PARAMS = "answered_probe_opt_v3_params"; //大视频被叫侧接听探测优化
        /// <summary>
        /// This interval and the version-check interval below are plain numbers whose unit is fixed
        /// by the code that reads them; per their comments both are enforced during a forced
        /// update.
        /// </summary>
        public static readonly string ZALDATO_WINDOW_SHOW_UPDATE_WINDOW_INTERVAL = "zaldato_win_show_update_window_interval"; //强制更新弹窗的时间间隔,强更时强制启用
        public static readonly string ZALDATO_WINDOW_CHECK_VERSION_INTERVAL = "zaldato_win_check_version_interval"; //启动时检查版本间隔 强制强制启用
        /// <summary>
        /// At the 0.01 sampling rate from the comment, about 1 in 100 is sampled.
        /// </summary>
        public static readonly string ZALDATO_WINDOW_REPORT_AUDIO_INFO_ENABLE = "zaldato_win_report_audio_info_enable"; //设备信息监控0.01抽样开关

        /// <summary>
        /// 音频设备管理开关
        /// </summary>
        public static readonly string ZALDATO_WIN_AV_DEVICE_MANAGEMENT_ENABLE = "zaldato_win_av_device_management_enable";

        /// <summary>
        /// The precheck switch is separate from the device management switch above, so checks
        /// before a call can be on while management is off.
        /// </summary>
        public static readonly string ZALDATO_WIN_AV_DEVICE_PRECHECK_ENABLE = "zaldato_win_av_device_precheck_enable"; //音视频通话前设备状态检查开关

        /// <summary>
        /// 视频编码器输出分辨率映射关系AB
        /// </summary>
        public static readonly string ZENSALIO_AB_VIDEO_CODEC_RESOLUTION_CONFIG = "video_codec_resolution_config";

        /// <summary>
        /// 视频切片preset分辨率
        /// </summary>
        public static readonly string ZENSALIO_AB_VIDEO_PRESET_MAPPING_CONFIG = "video_preset_mapping_config";

        /// <summary>
        /// 最低分辨率优化-优先保障清晰度和连续性
        /// </summary>
        public static readonly string ZENSALIO_AB_LOWEST_RES_OPT_FOR_CLEARITY_AND_CONTINUITY = "lowest_res_opt_for_clearity_and_continuity";


        /// <summary>
        /// 高端机型视频Codec优化
        /// </summary>
        public static readonly string ZENSALIO_AB_VIDEO_HIGHENDPHONE_CODEC_OPT_CONFIG = "video_highend_codec_opt_config";

        /// <summary>
        /// 端策略平台编码优化
        /// </summary>
        public static readonly string ZENSALIO_AB_H264_SKIN_DETECTION_PARAM2 = "h264_skin_detection_param2";
        /// <summary>
        /// The comment ties it to h264_skin_detection_param2 above, yet the key string differs, so
        /// the two are read as separate settings.
        /// </summary>
        public static readonly string ZENSALIO_AB_VIDEO_H264_BASIC = "video_h264_basic_params";// skin_detection_param2，和上一个对齐
        public static readonly string ZENSALIO_AB_VIDEO_H264_SKIP = "video_h264_skip_params";//复杂视频材料SKIP块优化
        public static readonly string ZENSALIO_AB_VIDEO_H264_RC = "video_h264_rc_params";//编码码率控制优化
        /// <summary>
        /// The newer rate control set adds _new at the end instead of a version number, and the
        /// older set keeps its own key.
        /// </summary>
        public static readonly string ZENSALIO_AB_VIDEO_H264_RC_NEW = "video_h264_rc_params_new";//编码码率控制优化新版
        public static readonly string ZENSALIO_AB_VIDEO_H264_COMPLEX = "video_h264_complex_params";//复杂视频编码参数优化
        /// <summary>
        /// The constant name says JITTER while its comment repeats the rate control wording; only
        /// the key video_h264_jitter_params decides what is read.
        /// </summary>
        public static readonly string ZENSALIO_AB_VIDEO_H264_JITTER_ADJUST = "video_h264_jitter_params"; //编码码率控制优化
        public static readonly string ZENSALIO_AB_VIDEO_H264_RC_ACCURACY_REPORT = "video_h264_rc_accuracy_report";//抽样上报AB开关
        public static readonly string ZENSALIO_AB_VIDEO_ADAPTIVE_SW_HD_CONFIG = "video_adaptive_sw_hd_config";//自适应软编/蹭帧/降分辨率优化
        public static readonly string ZENSALIO_AB_VIDEO_ADAPTIVE_SW_HD_CONFIG_A = "video_adaptive_sw_hd_config_a";//自适应软编/蹭帧/降分辨率优化
        public static readonly string ZENSALIO_AB_SEND_UA_TO_INITIATOR = "send_ua_to_initiator";//被呼叫后拿到user-agent实现免打扰功能

        public static readonly string ZENSALIO_AB_AUDIO_MEDIA_MODE_PARAMS_PC = "audio_media_mode_params_pc_opt";//拨打固话时的媒体模式

        public static readonly string ZALDATO_WINDOW_REPLACE_IM_CONFIG = "zaldato_win_replace_im_config"; //IM新增一个key配置，是否使用连续的信令替代的大于50条消息的临时协议
        /// <summary>
        /// Like the thumbnail mode key, this holds a version name (v1 or v2), not a boolean.
        /// </summary>
        public static readonly string ZALDATO_WINDOW_QR_SCAN_VERSION = "zaldato_win_qr_scan_version"; //扫一扫版本,取值v1&v2

        /// <summary>
        /// The local check has a switch and an interval key, and the server-side check below has a
        /// switch and a size threshold, so the two decisions are configured apart.
        /// </summary>
        public static readonly string ZALDATO_WINDOW_LOCAL_INSTANT_UPLOAD_ENABLE = "zaldato_win_local_instant_upload_enable"; //发送资源时，本地判断时长是否满足即时传输的开关
        public static readonly string ZALDATO_WINDOW_LOCAL_INSTANT_UPLOAD_INTERVAL = "zaldato_win_local_instant_upload_interval"; //发送资源时，本地判断时长是否满足即时传输的间隔配置

        public static readonly string ZALDATO_WINDOW_SERVER_INSTANT_UPLOAD_ENABLE = "zaldato_win_server_instant_upload_enable"; //发送资源时，服务端判断时长是否满足即时传输的开关

        public static readonly string ZALDATO_WINDOW_FILEHELPER_NERVLINK_ENABLE = "zaldato_win_filehelper_nervlink_enable"; //文件传输助手使用新协议上传

        /// <summary>
        /// Measured in megabytes per the comment, so a value of 20 means 20 MB. The constant lacks
        /// WINDOW in its name, but the key still carries the zaldato_win_ prefix.
        /// </summary>
        public static readonly string ZALDATO_SERVER_INSTANT_UPLOAD_SIZE_THRESHOLD = "zaldato_win_server_instant_upload_size_threshold"; //资源即时传输的大小门槛:单位MB

        public static readonly string ZALDATO_WINDOW_FILE_MESSAGE_NERV_LINK_ENABLE = "zaldato_win_file_message_nerv_link_enable"; //文件消息组装的INFO字段开关


        public static readonly string ZENSALIO_AB_ENCODE_PROFILE_LEVEL_OPT_CONFIG = "encode_profile_level_opt_config"; //编码高级优化配置

        public static readonly string ZALDATO_WIN_NEW_JSON_PARSE_ENABLE = "zaldato_win_new_json_parse_enable"; //新版json解析开关

        /// <summary>
        /// short video定时任务开关
        /// </summary>
        public static readonly string ZALDATO_WIN_SHORT_VIDEO_PROTOCOL_ENABLE = "zaldato_win_short_video_protocol_enable";

        /// <summary>
        /// These two keys start with win_ rather than zaldato_win_. One switches the sequence
        /// continuity check, and the other sets how often its timer runs.
        /// </summary>
        public static readonly string CHECK_MSG_IS_CONTINUOUS_CONFIG = "win_check_msg_is_continuous_config"; //消息seq是否连续的总开关

        public static readonly string CHECK_MSG_IS_CONTINUOUS_INTERVAL = "win_check_msg_is_continuous_interval"; //检测收到的消息seq是否连续的定时器时间

        public static readonly string ZALDATO_WINDOW_PHONE_NUMBER_LENGTH_CONFIG = "zaldato_win_phone_number_length_config"; //windows手机号前几位配置
    }
}
