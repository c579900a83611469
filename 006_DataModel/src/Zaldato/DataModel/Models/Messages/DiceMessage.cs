/*
 * Holds a dice sticker message: Init reads the dice id and the rolled result index from imdata,
 * and the reply and copy texts are fixed sticker labels.
 */
using Zaldato.CommonHelper;
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages
{
    [DBIgnore, DBTypeName("MessageModel")]
    public class DiceMessage : MessageModel
    {
        public DiceMessage(MessageOrigin origin) : base(origin)
        {
            MessageContentType = MessageContentType.Dice;
        }

        public string DiceId { get; private set; }
        public int DiceValue { get; private set; }

        public override string ReplyQuoteContent
        {
            get { return "[Sticker]"; }
        }

        public override string ForCopyMessage
        {
            get { return "sent a sticker"; }
        }

        /// <summary>
        /// A missing key leaves DiceId null and DiceValue 0, since Json.NET's Value&lt;T&gt;
        /// returns the default for an absent token.
        /// </summary>
        protected override void Init()
        {
            //dice_id:string
            DiceId = imdata.Value<string>("dice_id");
            //result_index:int
            DiceValue = imdata.Value<int>("result_index");
        }
    }
}
