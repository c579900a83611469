using Newtonsoft.Json;

namespace Zaldato.DataModel.Models
{
    /// <summary>
    /// A GIF of the featured or searched lists, in the formats the client shows (see MediaType).
    /// </summary>
    public class GifModel : BaseModel
    {
        public string NanoGifUrl { get; set; }
        public long NanoGifSize { get; set; }
        public int NanoGifWidth { get; set; }
        public int NanoGifHeight { get; set; }

        public string NanoGifPreviewUrl { get; set; }
        public int NanoGifPreviewWidth { get; set; }
        public int NanoGifPrevieHeight { get; set; }

        public string TinyGifUrl { get; set; }
        public long TinyGifSize { get; set; }
        public int TinyGifWidth { get; set; }
        public int TinyGifHeight { get; set; }
    }

    /// <summary>
    /// One format of a GIF in the server's "media_formats".
    /// </summary>
    public class BaseGifModel
    {
        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("size")]
        public long Size { get; set; }

        /// <summary>
        /// Width and height.
        /// </summary>
        [JsonProperty("dims")]
        public int[] Dims { get; set; }
    }
}
