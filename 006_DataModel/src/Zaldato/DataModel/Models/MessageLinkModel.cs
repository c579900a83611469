/*
 * Stores, for the chat named by ChaterKeyId, a begin and an end timestamp, and is marked with the
 * DB attribute. None of its plain setters raise a change notice, so bindings do not see later
 * changes.
 */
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
        private long _endTimeStamp;
        private long _beginTimeStamp;
        private string _chaterKeyId;

        public long BeginTimeStamp
        {
            get { return _beginTimeStamp; }
            set { _beginTimeStamp = value; }
        }

        public long EndTimeStamp
        {
            get { return _endTimeStamp; }
            set { _endTimeStamp = value; }
        }

        public string ChaterKeyId
        {
            get { return _chaterKeyId; }
            set { _chaterKeyId = value; }
        }
    }
}
