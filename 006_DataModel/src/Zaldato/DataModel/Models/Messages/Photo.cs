/*
 * One object of a photo stream, built from server JSON. PopulateObject fills the
 * JsonProperty-tagged private fields, and then the size and duration are read from
 * type_specific_params. The object id becomes the KeyID, and FileHelper turns it into the
 * original-size URLs.
 */
using Zaldato.CommonHelper;
using Zaldato.DataModel.Imps;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages
{
    public class Photo : BaseModel
    {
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
        private int downloadProgress;

        /// <summary>
        /// One object of a photo stream as the server sends it; the size is read from
        /// type_specific_params.
        /// </summary>
        public Photo(JObject json)
        {
            JsonConvert.PopulateObject(json.ToString(), this);
            // Taken after populating, so a missing object_id leaves KeyID null.
            KeyID = photoId;
            JObject typeParams = json.Value<JObject>("type_specific_params");
            if (typeParams != null)
            {
                // original_width wins when present; otherwise width is used, and a missing width
                // gives 0. For example, {original_width: 1080, width: 540} yields 1080.
                width = typeParams.Value<int?>("original_width") ?? typeParams.Value<int>("width");
                height = typeParams.Value<int?>("original_height") ?? typeParams.Value<int>("height");
                duration = typeParams.Value<int>("duration");
            }
        }

        /// <summary>
        /// Any type other than "video", including null, counts as Photo.
        /// </summary>
        public PhotoType Type => type == "video" ? PhotoType.Video : PhotoType.Photo;

        public int Width => width;

        public int Height => height;

        public string PhotoUrl => FileHelper.GetPhotoUrlFromId(photoId, PictureSize.Original);

        /// <summary>
        /// Same original-size URL as PhotoUrl.
        /// </summary>
        public string VideoUrl => FileHelper.GetPhotoUrlFromId(photoId, PictureSize.Original);

        public int DownloadProgress
        {
            get { return downloadProgress; }
            set { SetProperty(ref downloadProgress, value); }
        }
    }
}
