using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Imps;
using Zaldato.DataModel.Structs;
using Zaldato.Language;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 文件消息Model
    /// </summary>
    [DBTypeName("MessageModel")]
    [DBIgnore]
    public partial class FileMessage : MessageModel
    {
        private string _file;
        private string _filename;
        private double _fileSizeToMB;
        private string _fileAddTime;
        private int _progressPercent;

        #region utility

        public override MessageContentType GetContentType()
        {
            return MessageContentType.FILE;
        }

        /// <summary>
        /// Notification text is the localized label for key FILE wrapped in square brackets,
        /// whatever the file.
        /// </summary>
        public override MessageContentText GetContentTextOfNotification()
        {
            return new MessageContentText("[" + AppTools.GetLanguageInfoByKey("FILE") + "]", 10);
        }

        /// <summary>
        /// Copy text carries the file name instead of that bracketed label.
        /// </summary>
        public override MessageContentText GetContentTextOfCopy()
        {
            return new MessageContentText(Filename, 0);
        }

        #endregion
    }
}
