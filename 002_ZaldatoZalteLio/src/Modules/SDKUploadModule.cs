/*
 * Holds the details of one SDK file upload under the code "05842090": channel, file URL, response
 * code, sizes, timing and retry count, plus a nested ExtraInfoModel with chunk details.
 */
namespace Zaldato.ZalteLio.Modules
{
    using Attributes;
    using Models;

    [ZensalioDataStatistic("05842090")]
    public class SDKUploadModule : BaseModule
    {
        /// <summary>
        /// Channel starts at 4 and RetryCount at -1 rather than 0, so a record that never sets them
        /// carries those values.
        /// </summary>
        [ZensalioDataStatistic(null, "channel")]
        public int Channel { get; set; } = 4;
        [ZensalioDataStatistic(null, "custom_info")]
        public string CustomInfo { get; set; }
        [ZensalioDataStatistic(null, "error_message")]
        public string ErrorMsg { get; set; }
        [ZensalioDataStatistic(null, "file_url")]
        public string FileUrl { get; set; }
        [ZensalioDataStatistic(null, "retry_time")]
        public int RetryCount { get; set; } = -1;
        [ZensalioDataStatistic(null, "response_code")]
        public int ResponseCode { get; set; }
        [ZensalioDataStatistic(null, "upload_file_size")]
        public long UploadFileSize { get; set; }
        /// <summary>
        /// The start timestamp and UseTime are both long; the start is keyed upload_trigger_time.
        /// </summary>
        [ZensalioDataStatistic(null, "upload_trigger_time")]
        public long UploadStartTs { get; set; }
        [ZensalioDataStatistic(null, "time_cost")]
        public long UseTime { get; set; }
        /// <summary>
        /// ExtraInfo is never initialized here, so it stays null until assigned; its type derives
        /// from BaseModel, not BaseModule.
        /// </summary>
        [ZensalioDataStatistic(null, "extra_info")]
        public ExtraInfoModel ExtraInfo { get; set; }

        /// <summary>
        /// 上传时的额外信息
        /// </summary>
        public class ExtraInfoModel : BaseModel
        {
            /// <summary>
            /// Chunk figures are strings here, and UploadType defaults to "zaldato-net".
            /// </summary>
            [ZensalioDataStatistic(null, "chunk_count")]
            public string ChunkCount { get; set; }
            [ZensalioDataStatistic(null, "chunk_size")]
            public string ChunkSize { get; set; }
            [ZensalioDataStatistic(null, "num_chunks")]
            public string NumChunks { get; set; }
            [ZensalioDataStatistic(null, "upload_type")]
            public string UploadType { get; set; } = "zaldato-net";
        }
    }
}
