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
    }
}
