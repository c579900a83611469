using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Newtonsoft.Json;
using Zaldato.Language;
using Zaldato.DataModel.Imps;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 视频消息Model
    /// </summary>
    [DBIgnore]
    [DBTypeName("MessageModel")]
    public class VideoMessage : MessageModel
    {
        #region Field

        /// <summary>
        /// These start at 0, so a ratio from them needs a zero check first.
        /// </summary>
        private int width;
        private int height;
        private int orientation;
        private string thumbnailUrl;//第一个参数：shared 文件
        private string videoUrl;//第二个参数：本地MP4视频地址
        private bool isLarge;
        private double _thumbnailRatioWith0To1;
        /// <summary>
        /// A double, unlike the int percent used for file progress.
        /// </summary>
        private double sendProgress;
        #endregion
    }
}
