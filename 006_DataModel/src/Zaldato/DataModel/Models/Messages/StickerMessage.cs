using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Newtonsoft.Json;

namespace Zaldato.DataModel.Models.Messages
{
    [DBTypeName("MessageModel")]
    [DBIgnore]
    public class StickerMessage : MessageModel
    {
        /// <summary>
        /// Holds both the Sticker object and its id, so the two can disagree.
        /// </summary>
        private Sticker sticker;
        private string stickerId;
    }
}
