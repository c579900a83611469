using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;

namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// A text message; its text is edata "msg". Also the message of every unknown imdata type.
    /// </summary>
    [DBTypeName("MessageModel")]
    [DBIgnore]
    public class TextMessage : MessageModel
    {
        public TextMessage(MessageOrigin origin) : base(origin)
        {
            MessageContentType = MessageContentType.Text;
        }
    }
}
