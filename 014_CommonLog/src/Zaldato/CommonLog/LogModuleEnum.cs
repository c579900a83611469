using NLog;
using System;
using static Zaldato.CommonLog.XloggerWrapper;

namespace Zaldato.CommonLog
{
    /// <summary>
    /// Values combine, so NLog | XLog is 3, and Default selects no back end.
    /// </summary>
    [Flags]
    public enum LogModuleEnum
    {
        Default = 0,
        NLog = 1,
        XLog = 1 << 1,
        // The names the A/B log switch in 003 uses: 0 none, 1 xlog, 2 plain (NLog) files, 3 both.
        NoLogger = Default,
        XLogger = XLog,
        FtpLogger = NLog,
    }
}
