/*
 * Describes a local file attached to an outgoing message, as carried in MsgSendModel.FileInfo: its
 * path, name, extension, byte size, url, duration and amps array.
 */
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Enums;

namespace Zaldato.DataModel.Structs
{
    public struct AppendFileInfo
    {
        private string fileMD5;

        private string filename;

        private long fileSize;

        private double duration;

        // 秒数，包含毫秒
        private double toDuration;

        private int[] amps;

        public string FullPath { get; set; }

        public string FileName
        {
            get { return filename; }
            set { filename = value; }
        }

        public string FileExt { get; set; }

        public long FileSize
        {
            get { return fileSize; }
            set { fileSize = value; }
        }

        public string FileUrl { get; set; }

        /// <summary>
        /// Seconds of a voice or video file.
        /// </summary>
        public double Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        /// <summary>
        /// Copies of the struct share this array, so changing its items shows in every copy.
        /// </summary>
        public int[] Amps
        {
            get { return amps; }
            set { amps = value; }
        }
    }
}
