using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.Language;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 图片消息Model
    /// </summary>
    [DBIgnore]
    [DBTypeName("MessageModel")]
    public class PhotoMessage : MessageModel
    {
        #region field

        /// <summary>
        /// width and height start at 0, so guard any aspect ratio division before they are set.
        /// </summary>
        private int width;

        private bool isLocalImage;
        private int height;

        #endregion
    }
}
