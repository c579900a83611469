/*
 * Sends each log line from the static level methods through Write to one or both back ends, chosen
 * by the LogModule flags: an NLog file logger and a native xlog writer. Neither back end needs
 * setting up by callers, because the NLog logger is built on first use and xlog is initialised on
 * the first xlog write. Both of these lazy setups, and every xlog write, share one lock.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Xlog;
using static Zaldato.CommonLog.XloggerWrapper;

namespace Zaldato.CommonLog
{
    public sealed class LogHelper
    {
        /// <summary>
        /// Built on the first read of Logger and then reused, so every NLog line goes through this
        /// one instance and its file target.
        /// </summary>
        private static Logger _logger;
        /// <summary>
        /// Shared by the NLog setup and by xlog, so the first NLog build and any xlog write never
        /// run at the same time.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// Set only after Init returns, so an Init that throws is tried again on the next xlog
        /// write.
        /// </summary>
        private static bool xlogReady;

        /// <summary>
        /// Back ends each line goes to: NLog files until the A/B switch (003) chooses; Default
        /// writes nothing.
        /// </summary>
        public static LogModuleEnum LogModule { get; set; } = LogModuleEnum.NLog;

        /// <summary>
        /// ApplicationData/zaldato/logs, beside the other state folders under ApplicationData/zaldato.
        /// </summary>
        private static string LogDirectory
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "zaldato", "logs"); }
        }

        private static Logger Logger
        {
            get
            {
                // The null check and the assignment sit inside the lock, so two threads can't each
                // build their own LogFactory.
                lock (locker)
                {
                    if (_logger == null)
                    {
                        // One file a day; at most 7 older ones are kept.
                        var file = new FileTarget("file")
                        {
                            FileName = Path.Combine(LogDirectory, "zaldato_${shortdate}.log"),
                            Layout = "${longdate} [${level:uppercase=true}] [${threadid}] ${message}${onexception:${newline}${exception:format=tostring}}",
                            MaxArchiveFiles = 7,
                        };
                        var config = new LoggingConfiguration();
                        // The rule spans Trace through Fatal, so every level is written and the
                        // level only depends on which helper the caller picks.
                        config.AddRule(LogLevel.Trace, LogLevel.Fatal, file);
                        _logger = new LogFactory(config).GetLogger("Zaldato");
                    }
                    return _logger;
                }
            }
        }

        /// <summary>
        /// CallerMemberName fills memberName with the calling method's name, which Write puts in
        /// front of the message.
        /// </summary>
        public static void Trace(string message, [CallerMemberName] string memberName = "")
        {
            Write(LogLevel.Trace, message, null, memberName);
        }

        public static void Debug(string message, [CallerMemberName] string memberName = "")
        {
            Write(LogLevel.Debug, message, null, memberName);
        }

        public static void Info(string message, [CallerMemberName] string memberName = "")
        {
            Write(LogLevel.Info, message, null, memberName);
        }

        public static void Warn(string message, [CallerMemberName] string memberName = "")
        {
            Write(LogLevel.Warn, message, null, memberName);
        }

        public static void Error(string message, Exception ex = null, [CallerFilePath] string filePath = "", [CallerMemberName] string memberName = "")
        {
            // Windows paths from other machines are cut at '\' too.
            string fileName = filePath == null ? "" : filePath.Substring(filePath.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            // For example, filePath "/src/App/Run.cs" gives "Run.cs" and caller "Run.cs:Start". A
            // path with no separator gives -1 + 1 = 0, which keeps the whole string. An empty path
            // leaves memberName alone.
            Write(LogLevel.Error, message, ex, fileName.Length == 0 ? memberName : fileName + ":" + memberName);
        }

        /// <summary>
        /// Unlike the message-first overload, this one takes no file path, so the caller holds only
        /// the member name.
        /// </summary>
        public static void Error(Exception ex, string message = "", [CallerMemberName] string memberName = "")
        {
            Write(LogLevel.Error, message, ex, memberName);
        }

        public static void Fatal(string message, [CallerMemberName] string memberName = "")
        {
            Write(LogLevel.Fatal, message, null, memberName);
        }

        private static void Write(LogLevel level, string message, Exception ex, string caller)
        {
            // It is read once, so both flag checks see the same value even if another thread
            // changes LogModule in between.
            var module = LogModule;
            // For example, caller "Start" and message "done" give "[Start] done".
            string text = string.IsNullOrEmpty(caller) ? message : "[" + caller + "] " + message;
            // The flags are tested separately, so a value with both bits set sends the line to
            // both back ends.
            if ((module & LogModuleEnum.NLog) != 0)
            {
                // No parameters are passed, so braces in the text are not read as a template.
                Logger.Log(LogEventInfo.Create(level, Logger.Name, ex, null, text));
            }
            if ((module & LogModuleEnum.XLog) != 0)
            {
                // xlog takes only a string, so the exception's ToString text is appended on a new
                // line.
                WriteXlog(level, ex == null ? text : text + Environment.NewLine + ex);
            }
        }

        private static void WriteXlog(LogLevel level, string text)
        {
            lock (locker)
            {
                if (!xlogReady)
                {
                    XlogWrapperDll.Init(new XLogConfig
                    {
                        mode = TAppenderMode.kAppenderAsync,
                        logDir = Path.Combine(LogDirectory, "xlog"),
                        namePrefix = "zaldato",
                        pubKey = "",
                        compressMode = TCompressMode.kZlib,
                        cacheDir = "",
                        cacheDays = 0,
                    }, 10 * 1024 * 1024);
                    xlogReady = true;
                }
                // tv_usec is milliseconds times 1000, so 250 ms gives 250000, and any precision
                // below a millisecond is lost.
                var now = DateTimeOffset.UtcNow;
                var info = new XLoggerInfo
                {
                    level = ToXlogLevel(level),
                    timeval = new timeval { tv_sec = (int)now.ToUnixTimeSeconds(), tv_usec = now.Millisecond * 1000 },
                    pid = Environment.ProcessId,
                    tid = Environment.CurrentManagedThreadId,
                    maintid = 1,
                };
                // The native call gets an unmanaged UTF-8 copy, which is freed in finally even if
                // Write throws.
                IntPtr msg = Marshal.StringToCoTaskMemUTF8(text);
                try
                {
                    XlogWrapperDll.Write(info, msg);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(msg);
                }
            }
        }

        private static TLogLevel ToXlogLevel(LogLevel level)
        {
            if (level == LogLevel.Trace) return TLogLevel.kLevelVerbose;
            if (level == LogLevel.Debug) return TLogLevel.kLevelDebug;
            if (level == LogLevel.Info) return TLogLevel.kLevelInfo;
            if (level == LogLevel.Warn) return TLogLevel.kLevelWarn;
            if (level == LogLevel.Error) return TLogLevel.kLevelError;
            // Fatal, and any other level not matched above such as Off, maps to kLevelFatal.
            return TLogLevel.kLevelFatal;
        }
    }
}
