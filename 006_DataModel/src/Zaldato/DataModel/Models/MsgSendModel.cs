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

        /// <summary>
        /// The chat the message goes to.
        /// </summary>
        public string Buid { get; set; }

        /// <summary>
        /// The text of the message ("msg").
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// The imdata to send; the builders add their keys to it.
        /// </summary>
        public JObject Imdata
        {
            get { return _extendInfo; }
            set { _extendInfo = value; }
        }

        public MessageContentType SendMessageType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }

        public AppendFileInfo FileInfo
        {
            get { return _appendFileInfo; }
            set { _appendFileInfo = value; }
        }

        /// <summary>
        /// The picked item a message is made from, e.g. a GifModel.
        /// </summary>
        public object Model { get; set; }
    }
}
