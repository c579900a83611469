/*
 * Event arguments for transfer progress: a percent, the bytes moved so far and the total bytes.
 * Each is a plain settable value with no range checks.
 */
using System;

namespace Zaldato.DataModel.Models
{
    public class ProgressCallbackArgs : EventArgs
    {
        private int _progressPercent;
        private long _bytesHasTransferred;
        private long _bytesTotal;

        public int Percent
        {
            get { return _progressPercent; }
            set { _progressPercent = value; }
        }

        public long TransferSize
        {
            get { return _bytesHasTransferred; }
            set { _bytesHasTransferred = value; }
        }

        public long FileSize
        {
            get { return _bytesTotal; }
            set { _bytesTotal = value; }
        }
    }
}
