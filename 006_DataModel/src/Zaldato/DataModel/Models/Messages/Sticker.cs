/*
 * Carries one sticker's id, name, size and animation data, read from and written to the sticker
 * JSON of a message. GetSticker parses such an object, and GetIMData builds the matching imdata
 * with the same keys. The two stay symmetric, so a sticker read from a message can be sent again
 * unchanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages
{
    public class Sticker
    {
        private string stickerId;
        private string name;
        private int width;
        private int height;

        private bool animated;

        private int framesCount;

        private int framesInterval;

        private int[] intervals;

        private bool isAnimating = false;

        public string StickerId => stickerId;

        public string Name => name;

        public int Width => width;

        public int Height => height;

        /// <summary>
        /// The sticker of a message's "sticker" object; null when there is none.
        /// </summary>
        public static Sticker GetSticker(JObject json)
        {
            if (json == null)
            {
                return null;
            }
            // Missing number and bool keys give 0 or false. A missing intervals array stays null.
            return new Sticker
            {
                stickerId = json.Value<string>("sticker_id"),
                name = json.Value<string>("name"),
                width = json.Value<int>("width"),
                height = json.Value<int>("height"),
                animated = json.Value<bool>("animated"),
                framesCount = json.Value<int>("frames_count"),
                framesInterval = json.Value<int>("frames_interval"),
                intervals = json.Value<JArray>("intervals")?.ToObject<int[]>()
            };
        }

        /// <summary>
        /// The imdata of a message that sends this sticker.
        /// </summary>
        public JObject GetIMData()
        {
            JObject json = new JObject
            {
                { "sticker_id", stickerId },
                { "name", name },
                { "width", width },
                { "height", height },
                { "animated", animated },
                { "frames_count", framesCount },
                { "frames_interval", framesInterval }
            };
            // intervals is left out when null instead of being written as a JSON null.
            if (intervals != null)
            {
                json.Add("intervals", new JArray(intervals));
            }
            // Wraps the sticker under a "sticker" key with type "sticker", the shape
            // StickerMessage.Init reads back.
            return new JObject { { "type", "sticker" }, { "sticker", json } };
        }
    }

}
