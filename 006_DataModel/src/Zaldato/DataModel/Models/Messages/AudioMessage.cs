using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Newtonsoft.Json;

namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 音频消息Model
    /// </summary>
    [DBTypeName("MessageModel")]
    [DBIgnore]
    public class AudioMessage : MessageModel
    {
        private string audioUrl;//sharedFile文件名
        /// <summary>
        /// An int array, so it is null until set; check before reading its length.
        /// </summary>
        private int[] amps; //用于录音队列显示
        private string _localFilePath;
        private double _mapScaleWith0To1;
    }
}
