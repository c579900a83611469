/*
 * Message model for a file attachment, filled from the message's imdata JSON by the Init override.
 * Init reads the url, name, extension and byte size, and keeps a megabyte figure worked out from
 * the size. The utility overrides report the File content type and give the text used in
 * notifications and in copies. FileUrl and ProgressPercent raise change notices through
 * SetProperty, so a bound view follows the url and the transfer progress.
 */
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

        public FileMessage(MessageOrigin origin) : base(origin)
        {
        }

        /// <summary>
        /// The uploaded file (imdata "url").
        /// </summary>
        public string FileUrl
        {
            get { return _file; }
            set { SetProperty(ref _file, value); }
        }

        public string FileName
        {
            get { return _filename; }
        }

        public string FileExt { get; private set; }

        /// <summary>
        /// Bytes.
        /// </summary>
        public long FileSize { get; private set; }

        public int ProgressPercent
        {
            get { return _progressPercent; }
            set { SetProperty(ref _progressPercent, value); }
        }

        /// <summary>
        /// Reads url, file_name, ext and file_size of imdata.
        /// </summary>
        protected override void Init()
        {
            // A missing url keeps the value already held, so a url set before Init survives. File
            // name and extension are overwritten, and become null when their keys are absent.
            _file = imdata?.Value<string>("url") ?? _file;
            _filename = imdata?.Value<string>("file_name");
            FileExt = imdata?.Value<string>("ext");
            FileSize = imdata?.Value<long?>("file_size") ?? 0;
            // Converted at 1048576 bytes per MB, so 5242880 bytes gives 5.0. A missing file_size
            // gives 0 for both values.
            _fileSizeToMB = FileSize / 1048576.0;
        }

        #region utility

        public override MessageContentType GetContentType()
        {
            return MessageContentType.File;
        }

        public override MessageContentText GetContentTextOfNotification()
        {
            // The localized FILE text in square brackets. The second argument is 10 here and 0 in
            // the copy text.
            return new MessageContentText("[" + AppTools.GetLanguageInfoByKey("FILE") + "]", 10);
        }

        public override MessageContentText GetContentTextOfCopy()
        {
            // Copying a file message yields its file name, which is null when imdata held no
            // file_name.
            return new MessageContentText(FileName, 0);
        }

        #endregion
    }
}
