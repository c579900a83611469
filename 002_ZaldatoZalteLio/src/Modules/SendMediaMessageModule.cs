/*
 * Extends SendMessageModule with the fields for sending a message that carries a media file, under
 * the code "05802018". Three extra stages, prepare, upload and update-message, each get step,
 * timestamp and detail strings in the same pattern as the base class stages. Image dimensions and
 * video measures such as bitrate, frame rate, size and duration follow as strings that stay null
 * until set. Yes/no flags are strings preset to "0" rather than bools. ShallowCopy lets one
 * filled-in object be duplicated and then varied.
 */
using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// 发送带媒体文件的统一统计
    /// </summary>
    [ZensalioDataStatistic("05802018")]
    public class SendMediaMessageModule : SendMessageModule
    {
        /// <summary>
        /// Preset here, so a new object already holds SendMediaMessage; SendCommonMessageModule
        /// declares the same key without a default.
        /// </summary>
        [ZensalioDataStatistic(null, "stat_type")]
        public StatType Type { get; set; } = StatType.SendMediaMessage; //统计类型
    
        //upload事件
        [ZensalioDataStatistic(null, "step_upload_result", null, true)]
        public string StepUploadResult { get; set; }

        //更新消息事件
        [ZensalioDataStatistic(null, "step_update_msg", null, true)]
        public string StepUpdateMsg { get; set; }

        //预上传到云服务器
        [ZensalioDataStatistic(null, "step_prepare_result", null, true)]
        public string StepPrepareResult { get; set; }

        //上传数据到图片服务器
        [ZensalioDataStatistic(null, "ts_upload_result", null, true)]
        public string TsUploadResult { get; set; }

        //更新消息数据
        [ZensalioDataStatistic(null, "ts_update_msg", null, true)]
        public string TsUpdateMsg { get; set; }

        //预上传数据到云服务器
        [ZensalioDataStatistic(null, "ts_prepare_result", null, true)]
        public string TsPrepareResult { get; set; }

        //上传到图片服务器结果
        [ZensalioDataStatistic(null, "detail_upload_result", null, true)]
        public string DetailUploadResult { get; set; }

        //更新消息结果
        [ZensalioDataStatistic(null, "detail_update_msg", null, true)]
        public string DetailUpdateMsg { get; set; }

        //预上传到云服务器结果
        [ZensalioDataStatistic(null, "detail_prepare_result", null, true)]
        public string DetailPrepareResult { get; set; }

        //是否是复制最近相册图片发送
        [ZensalioDataStatistic(null, "is_copy_object")]
        public string IsCopyObject { get; set; } = "0";

        //原图片的宽度
        [ZensalioDataStatistic(null, "origin_width", null, true)]
        public string OriginWidth { get; set; }
        
        //原图片的高度
        [ZensalioDataStatistic(null, "origin_height", null, true)]
        public string OriginHeight { get; set; }
        
        //目标图片的宽度
        [ZensalioDataStatistic(null, "target_width", null, true)]
        public string TargetWidth { get; set; }
        
        //目标图片的高度
        [ZensalioDataStatistic(null, "target_height", null, true)]
        public string TargetHeight { get; set; }

        //原视频的比特率
        [ZensalioDataStatistic(null, "origin_data_rate", null, true)]
        public string OriginDataRate { get; set; }
        
        //目标视频的比特率
        [ZensalioDataStatistic(null, "data_rate", null, true)]
        public string DataRate { get; set; }
        
        //原视频的大小
        [ZensalioDataStatistic(null, "original_size", null, true)]
        public string OriginalSize { get; set; }

        //转换后视频文件的大小
        [ZensalioDataStatistic(null, "size", null, true)]
        public string Size { get; set; }

        //原视频的帧率
        [ZensalioDataStatistic(null, "origin_frame_rate", null, true)]
        public string OriginFrameRate { get; set; }
        
        //目标视频的帧率
        [ZensalioDataStatistic(null, "frame_rate", null, true)]
        public string FrameRate { get; set; }
        
        //视频时长
        [ZensalioDataStatistic(null, "duration", null, true)]
        public string Duration { get; set; }
        
        //走文字云流程  就是false  走nerv的就是true
        [ZensalioDataStatistic(null, "nerv")]
        public string Nerv { get; set; } = "0";
        
        //走文字云批量上传  true or false
        [ZensalioDataStatistic(null, "nerv_batch")]
        public string NervBatch { get; set; } = "0";

        //是否有本地的缓存图等，可以做快速上传的流程
        [ZensalioDataStatistic(null, "local_instant_upload")]
        public string LocalInstantUpload { get; set; } = "0";

        /// <summary>
        /// Another string flag preset to "0". Like the other flags it is declared without the
        /// fourth true argument, whereas the stage and measurement strings above pass it.
        /// </summary>
        [ZensalioDataStatistic(null, "file_reused")]
        public string FileReused { get; set; } = "0";

        /// <summary>
        /// String with no default and no fourth argument, so it is null until a caller assigns it.
        /// </summary>
        [ZensalioDataStatistic(null, "file_type")]
        public string FileType { get; set; }

        /// <summary>
        /// Uses the same MemberwiseClone approach as SendCommonMessageModule.ShallowCopy: all
        /// fields, inherited ones included, are copied, and initializers do not run again, so
        /// TraceId, MsgId and TCP keep the original's values.
        /// </summary>
        public SendMediaMessageModule ShallowCopy()
        {
            return MemberwiseClone() as SendMediaMessageModule;
        }
    }
}
