using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.Language;
using Newtonsoft.Json;

namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 快照或视频消息Model
    /// </summary>
    [DBIgnore]
    [DBTypeName("MessageModel")]
    public class ObjectReplyMessage : MessageModel
    {
        /// <summary>
        /// objectType, type and viewType are plain strings, not enums, so any value is accepted.
        /// </summary>
        private string objectType;
        private string sourceSenderBuid;
        private string type;
        private string viewType;
        private bool _hasDownloaded;
    }
}
