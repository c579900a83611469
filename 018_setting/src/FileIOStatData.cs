/*
 * Statistics record for one settings-file operation. SettingFileHelper.postFileStat fills it with
 * the outcome, path, error text, operation name and a round-trip local timestamp.
 */
using System;

namespace setting
{
    public class FileIOStatData : StatData
    {
        public bool isSuccess { get; set; }
        public String errorMessage { get; set; }
        public String fileOperation { get; set; }
        public String path { get; set; }
        public String ioTime { get; set; }

        protected override string getTitle()
        {
            return "FileIOStatData";
        }
    }
}
