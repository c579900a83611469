using Zaldato.CommonHelper;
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

        public PhotoMessage(MessageOrigin origin) : base(origin)
        {
            MessageContentType = MessageContentType.Photo;
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        /// <summary>
        /// The uploaded photo (by object id, else by url), or the local file while it is not
        /// uploaded; empty when there is none.
        /// </summary>
        public string PhotoUrl
        {
            get
            {
                if (!string.IsNullOrEmpty(ObjectId))
                {
                    return FileHelper.GetPhotoUrlFromId(ObjectId, PictureSize.Original);
                }
                if (!string.IsNullOrEmpty(ZensalioUrl))
                {
                    return ZensalioUrl;
                }
                return !string.IsNullOrEmpty(HttpUrl) ? HttpUrl : isLocalImage ? LocalFilePath : null;
            }
        }

        /// <summary>
        /// The size is the object's original_width/original_height, else imdata width/height.
        /// </summary>
        protected override void Init()
        {
            JObject typeParams = FirstObject?.Value<JObject>("type_specific_params");
            width = typeParams?.Value<int?>("original_width") ?? imdata?.Value<int?>("width") ?? 0;
            height = typeParams?.Value<int?>("original_height") ?? imdata?.Value<int?>("height") ?? 0;
            isLocalImage = string.IsNullOrEmpty(ObjectId) && string.IsNullOrEmpty(ZensalioUrl) && !string.IsNullOrEmpty(LocalFilePath);
        }

        /// <summary>
        /// Takes the uploaded photo's id and, when given, its size.
        /// </summary>
        public void SetPhotoId(string photoId, JObject typeSpecificParams)
        {
            SetObject(photoId, typeSpecificParams);
            isLocalImage = false;
            width = typeSpecificParams?.Value<int?>("original_width") ?? width;
            height = typeSpecificParams?.Value<int?>("original_height") ?? height;
            OnPropertyChanged(nameof(PhotoUrl));
        }
    }
}
