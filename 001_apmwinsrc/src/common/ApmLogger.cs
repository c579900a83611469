/*
 * Builds a LogEventArgs for each of six levels and raises the static LogEvent event, so any
 * subscriber decides where a message goes. With no subscriber, every call does nothing. Each level
 * method only fills in Level and Message before passing the object to doLog.
 */
using System;
using System.Diagnostics;

namespace apm_win.src.common
{
    public sealed class ApmLogger
    {
        /// <summary>
        /// Static, so a handler attached once receives messages from every caller for the life of
        /// the process until it is removed.
        /// </summary>
        public static event EventHandler<LogEventArgs> LogEvent;

        private static void doLog(LogEventArgs args)
        {
            // The sender is the ApmLogger type rather than an instance, because no instance
            // exists; the null-conditional call skips raising when no handler is attached.
            LogEvent?.Invoke(typeof(ApmLogger), args);
        }

        public static void Debug(string msg, params object[] args)
        {
            doLog(new LogEventArgs
            {
                Level = LogEventArgs.LogLevelEnum.Debug,
                Message = msg
            });
        }

        public static void Info(string msg)
        {
            doLog(new LogEventArgs
            {
                Level = LogEventArgs.LogLevelEnum.Info,
                Message = msg
            });
        }

        public static void Warn(string msg)
        {
            doLog(new LogEventArgs
            {
                Level = LogEventArgs.LogLevelEnum.Warn,
                Message = msg
            });
        }

        public static void Trace(string msg, params object[] args)
        {
            doLog(new LogEventArgs
            {
                Level = LogEventArgs.LogLevelEnum.Trace,
                Message = msg
            });
        }

        public static void Error(string msg)
        {
            doLog(new LogEventArgs
            {
                Level = LogEventArgs.LogLevelEnum.Error,
                Message = msg
            });
        }

        public static void Fatal(string msg)
        {
            doLog(new LogEventArgs
            {
                Level = LogEventArgs.LogLevelEnum.Fatal,
                Message = msg
            });
        }
    }
}
