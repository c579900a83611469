using Zaldato.DataModel.Imps;
using Newtonsoft.Json;

namespace Zaldato.DataModel.Models.Messages
{
    public class Photo : BaseModel
    {
        /// <summary>
        /// Of the fields here, only these five map to JSON; duration, width and height stay 0 after
        /// parsing.
        /// </summary>
        [JsonProperty(PropertyName = "timestamp")]
        private long timestamp;
        [JsonProperty(PropertyName = "object_id")]
        private string photoId;
        [JsonProperty(PropertyName = "filename")]
        private string filename;
        [JsonProperty(PropertyName = "uploader")]
        private string uploader;
        [JsonProperty(PropertyName = "type")]
        private string type;

        private int duration;
        private int width;
        private int height;
    }
}
