using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;

namespace Zaldato.DataModel.Models
{
    /// <summary>
    /// 编辑的模型
    /// </summary>
    [DB]
    public class ReplaceImModel : BaseModel
    {
        /// <summary>
        /// 发送者的BUID
        /// </summary>
        public string SenderBuid { get; set; }

        /// <summary>
        /// 编辑消息的ts
        /// Gets or sets the replace im ts.
        /// </summary>
        /// <value>The replace im ts.</value>
        public long ReplaceImTs { get; set; }

        /// <summary>
        /// A second timestamp next to ReplaceImTs. By its name it is in nanoseconds; nothing here
        /// converts between the two.
        /// </summary>
        public long TimestampNano { get; set; }

        /// <summary>
        /// 私聊的对象UUID
        /// 群聊的群的UUID
        /// </summary>
        public string Buid { get; set; }

        /// <summary>
        /// 编辑内容
        /// Gets or sets the replace im msg.
        /// </summary>
        /// <value>The replace im msg.</value>
        public string ReplacedMsg { get; set; }
    }
}
