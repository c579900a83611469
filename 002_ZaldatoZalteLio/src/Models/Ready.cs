using Zaldato.ZalteLio.Attributes;

namespace Zaldato.ZalteLio.Models
{
    /// <summary>
    ///  Ready
    /// </summary>
    public class BaseAVLinkActionModel : BaseModel
    {
        /// <summary>
        /// logTime
        /// </summary>
        [ZensalioDataStatistic( AliasName = "log_time"), Copy( ignore: false, curTimeSpan: true)]
        public string logTime { get; set; }
        
        /// <summary>
        /// conv conv_id
        /// </summary>
        [ZensalioDataStatistic( AliasName = "conv_id")]
        public string ConvId { get; set; }
        /// <summary>
        /// 0（一对一）或 1（几人通话）
        /// </summary>
        [ZensalioDataStatistic( AliasName = "is_group")]
        public int IsGroup { get; set; }
        /// <summary>
        /// 被叫ImoId
        /// </summary>
        [ZensalioDataStatistic( AliasName = "buid")]
        public string Buid { get; set; }
        /// <summary>
        /// 是不是呼出的音视频
        /// </summary>
        [ZensalioDataStatistic( AliasName = "is_caller")]
        public int IsCaller { get; set; }
        /// <summary>
        /// 0（语音）或 1（视频）
        /// </summary>
        [ZensalioDataStatistic( AliasName = "is_video")]
        public int IsVideo { get; set; }
        /// <summary>
        /// sessionId
        /// </summary>
        [ZensalioDataStatistic( AliasName = "trace_id")]
        public string TraceId { get; set; }

        /// <summary>
        /// 报错 简易（详细见，buglyID）  
        /// </summary>
        [ZensalioDataStatistic( AliasName = "error_msg"), Copy( ignore: true)]
        public string ErrorMsg { get; set; }
    }


    /// <summary>
    /// camera相关的model
    /// </summary>
    public class BaseCameraInfoActionModel:BaseAVLinkActionModel
    {
        /// <summary>
        /// //摄像头index
        /// </summary>
        [ZensalioDataStatistic(AliasName = "camera_index")]
        public int CameraIndex { get; set; }

        /// <summary>
        /// //摄像头name
        /// </summary>
        [ZensalioDataStatistic( AliasName = "camera_name")]
        public string CameraName { get; set; }
    }
}
