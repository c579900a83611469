using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 音频消息Model
    /// </summary>
    [DBTypeName("MessageModel")]
    [DBIgnore]
    public class AudioMessage : MessageModel
    {
        private string audioUrl;//sharedFile文件名
        /// <summary>
        /// An int array, so it is null until set; check before reading its length.
        /// </summary>
        private int[] amps; //用于录音队列显示
        private string _localFilePath;
        private double _mapScaleWith0To1;

        public AudioMessage(MessageOrigin origin) : base(origin)
        {
            MessageContentType = MessageContentType.Audio;
        }

        public int[] Amps
        {
            get { return amps; }
            set { SetProperty(ref amps, value); }
        }

        /// <summary>
        /// Seconds.
        /// </summary>
        public double Duration { get; private set; }

        /// <summary>
        /// A new voice message from someone else is marked as not listened to.
        /// </summary>
        protected override void Init(User currentUser, bool isNew)
        {
            amps = imdata?.Value<JArray>("amps")?.ToObject<int[]>() ?? amps;
            Duration = imdata?.Value<double?>("duration") ?? FirstObject?.Value<JObject>("type_specific_params")?.Value<double?>("duration") ?? 0;
            audioUrl = ZensalioUrl;
            if (isNew && !IsMyMessage)
            {
                IsUnListened = true;
            }
        }

        /// <summary>
        /// Takes the uploaded voice's id and, when given, its duration.
        /// </summary>
        public void SetVideoId(string objectId, JObject typeSpecificParams = null)
        {
            SetObject(objectId, typeSpecificParams);
            Duration = typeSpecificParams?.Value<double?>("duration") ?? Duration;
        }
    }
}
