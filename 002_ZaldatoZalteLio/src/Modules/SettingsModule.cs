using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// 设置文件读写埋点
    /// </summary>
    [ZensalioDataStatistic("0501019992")]
    public class SettingFileIOModule : BaseModule
    {
        /// <summary>
        /// 操作是否成功
        /// </summary>
        [ZensalioDataStatistic(null, "is_success")]
        public bool isSuccess { get; set; }

        /// <summary>
        /// 若有异常，则对此异常的描述
        /// </summary>
        [ZensalioDataStatistic(null, "error_message")]
        public string errorMessage { get; set; }

        /// <summary>
        /// 操作的类型：读；写
        /// </summary>
        [ZensalioDataStatistic(null, "file_operation")]
        public string fileOperation { get; set; }

        /// <summary>
        /// 操作的文件的路径
        /// </summary>
        [ZensalioDataStatistic(null, "path")]
        public string path { get; set; }

        /// <summary>
        /// 操作持续了多久
        /// </summary>
        [ZensalioDataStatistic(null, "io_time")]
        public string ioTime { get; set; }
    }

    /// <summary>
    /// 设置post请求的监控
    /// </summary>
    [ZensalioDataStatistic("0501019993")]
    public class SettingPostModule : BaseModule
    {
        /// <summary>
        /// 操作类型：上传；下载
        /// </summary>
        [ZensalioDataStatistic(null, "action")]
        public string action { get; set; }

        /// <summary>
        /// 操作是否成功 bool
        /// </summary>
        [ZensalioDataStatistic(null, "is_success")]
        public bool isSuccess { get; set; }

        /// <summary>
        /// 若有异常，则对此异常的描述
        /// </summary>
        [ZensalioDataStatistic(null, "error_message")]
        public string errorMessage { get; set; }

        /// <summary>
        /// 这个下载/上传请求请求了多久
        /// </summary>
        [ZensalioDataStatistic(null, "post_time")]
        public string postTime { get; set; }

        /// <summary>
        /// 尝试域名切换了几次
        /// </summary>
        [ZensalioDataStatistic(null, "retry_time")]
        public int retryTime { get; set; }

        /// <summary>
        /// 渠道
        /// </summary>
        [ZensalioDataStatistic(null, "channel")]
        public string channel { get; set; }
    }
}
