/*
 * Message model for a video. Init works out the size, duration and thumbnail from the first
 * object's type_specific_params, with imdata as the fallback. SetVideoId takes the object id and
 * parameters of an upload and updates the size and duration. SendProgress reports upload progress
 * through a change notice.
 */
using Zaldato.CommonHelper;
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

        private int width;
        private int height;
        private int orientation;
        private string thumbnailUrl;//第一个参数：shared 文件
        private string videoUrl;//第二个参数：本地MP4视频地址
        private bool isLarge;
        private double _thumbnailRatioWith0To1;
        private double sendProgress;
        #endregion

        public VideoMessage(MessageOrigin origin) : base(origin)
        {
            MessageContentType = MessageContentType.Video;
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
        /// Seconds.
        /// </summary>
        public double Duration { get; private set; }

        public string ThumbnailUrl
        {
            get { return thumbnailUrl; }
            set { SetProperty(ref thumbnailUrl, value); }
        }

        /// <summary>
        /// Not set by Init; callers set it.
        /// </summary>
        public float FrameRate { get; set; }

        /// <summary>
        /// Upload progress, 0 to 1.
        /// </summary>
        public double SendProgress
        {
            get { return sendProgress; }
            set { SetProperty(ref sendProgress, value); }
        }

        /// <summary>
        /// Size, duration and thumbnail come from the object's type_specific_params; imdata
        /// width/height, zensalio_thumbnail_url and quality.duration (milliseconds) stand in for
        /// missing ones.
        /// </summary>
        protected override void Init()
        {
            JObject firstObject = FirstObject;
            JObject typeParams = firstObject?.Value<JObject>("type_specific_params");
            // The order tried is width, then original_width, then imdata width, else 0. Unlike
            // PhotoMessage, width is tried before original_width.
            width = typeParams?.Value<int?>("width") ?? typeParams?.Value<int?>("original_width") ?? imdata?.Value<int?>("width") ?? 0;
            height = typeParams?.Value<int?>("height") ?? typeParams?.Value<int?>("original_height") ?? imdata?.Value<int?>("height") ?? 0;
            // The quality duration is in milliseconds, hence the division: 12500 gives 12.5
            // seconds. Dividing null stays null, so the chain still reaches 0 when nothing is
            // found.
            Duration = typeParams?.Value<double?>("duration") ?? firstObject?.Value<double?>("duration")
                ?? imdata?.Value<JObject>("quality")?.Value<double?>("duration") / 1000 ?? 0;
            thumbnailUrl = typeParams?.Value<string>("thumbnailUrl") ?? imdata?.Value<string>("zensalio_thumbnail_url");
            // With no thumbnail url but an object id, the object's thumbnail-size URL from
            // FileHelper is used.
            if (string.IsNullOrEmpty(thumbnailUrl) && !string.IsNullOrEmpty(ObjectId))
            {
                thumbnailUrl = FileHelper.GetPhotoUrlFromId(ObjectId, PictureSize.Thumbnail);
            }
        }

        /// <summary>
        /// Takes the uploaded video's id and, when given, its size and duration.
        /// </summary>
        public void SetVideoId(string videoId, JObject typeSpecificParams = null)
        {
            // Keys missing from typeSpecificParams, or a null argument, keep the current size and
            // duration. The thumbnail is not recomputed here.
            SetObject(videoId, typeSpecificParams);
            width = typeSpecificParams?.Value<int?>("width") ?? width;
            height = typeSpecificParams?.Value<int?>("height") ?? height;
            Duration = typeSpecificParams?.Value<double?>("duration") ?? Duration;
        }
    }
}
