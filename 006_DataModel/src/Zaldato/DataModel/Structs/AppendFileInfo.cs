using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Enums;

namespace Zaldato.DataModel.Structs
{
    public struct AppendFileInfo
    {
        private string fileMD5;

        private string filename;

        /// <summary>
        /// A long, so sizes beyond int.MaxValue bytes fit.
        /// </summary>
        private long fileSize;

        private double duration;

        // 秒数，包含毫秒
        private double toDuration;

        private int[] amps;
    }
}
