/*
 * Message model for a sticker. Init hands imdata's "sticker" object to Sticker.GetSticker, so
 * Sticker is null when that object is missing.
 */
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages
{
    [DBTypeName("MessageModel")]
    [DBIgnore]
    public class StickerMessage : MessageModel
    {
        private Sticker sticker;
        private string stickerId;

        public StickerMessage(MessageOrigin origin) : base(origin)
        {
            MessageContentType = MessageContentType.Sticker;
        }

        public Sticker Sticker
        {
            get { return sticker; }
        }

        /// <summary>
        /// Reads imdata "sticker".
        /// </summary>
        protected override void Init()
        {
            sticker = Sticker.GetSticker(imdata?.Value<JObject>("sticker"));
            // Uses null-safe access because GetSticker returns null for a missing object.
            stickerId = sticker?.StickerId;
        }
    }
}
