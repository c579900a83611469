using Zaldato.DataModel.Attributes;
using Newtonsoft.Json;

namespace Zaldato.DataModel.Models
{
    /// <summary>
    /// 消息链表
    /// </summary>
    [DB]
    public class MessageLinkModel : BaseModel
    {
        /// <summary>
        /// One link covers one time span for the chat named by _chaterKeyId.
        /// </summary>
        private long _endTimeStamp;
        private long _beginTimeStamp;
        private string _chaterKeyId;
    }
}
