/*
 * Event arguments that carry a log message together with its severity level.
 */
using System;
using System.Diagnostics;

namespace apm_win.src.common
{
    public class LogEventArgs : EventArgs
    {
        public enum LogLevelEnum { Debug, Info, Warn, Trace, Error, Fatal };
        public LogLevelEnum Level { get; set; }
        public String Message { get; set; }
    }
}
