using System;

namespace Zaldato.DataModel.Models
{
    public class ProgressCallbackArgs : EventArgs
    {
        private int _progressPercent;
        private long _bytesHasTransferred;
        /// <summary>
        /// Byte counts are longs so files over int.MaxValue bytes fit; the percent stays an int.
        /// </summary>
        private long _bytesTotal;
    }
}
