/*
 * LogHelper passes this payload to LogEvent subscribers with the message text and its level. The
 * numeric values place Trace between Warn and Error.
 */
using System;

namespace setting
{
    public class LogEventArgs : EventArgs
    {
        public LogLevelEnum Level { get; set; }
        public string Message { get; set; }

        public enum LogLevelEnum
        {
            Debug = 0,
            Info = 1,
            Warn = 2,
            Trace = 3,
            Error = 4,
            Fatal = 5
        }
    }
}
