using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models
{
    public class MsgSendModel
    {
        private string _sourceMessageKeyId;
        private string _sourceMessageId;
        private JObject _extendInfo;
        /// <summary>
        /// AppendFileInfo is a struct, so this field is never null, only defaulted.
        /// </summary>
        private AppendFileInfo _appendFileInfo;
        private MessageContentType _contentType;
    }
}
