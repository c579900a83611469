/*
 * Static logging front end that writes nothing itself. Each level method wraps the message in a
 * LogEventArgs and raises the static LogEvent with typeof(LogHelper) as the sender. Messages are
 * lost until a handler is attached, and subscribers receive only the level and the text.
 */
using setting;
using System;

namespace setting
{
    public sealed class LogHelper
    {
        public static event EventHandler<LogEventArgs> LogEvent;

        private static void doLog(LogEventArgs args)
        {
            // With no subscribers, the null-conditional call makes logging a no-op. Attached
            // handlers run synchronously on the thread that logged.
            LogEvent?.Invoke(typeof(LogHelper), args);
        }

        public static void Debug(string msg, params object[] args)
        {
            doLog(new LogEventArgs { Level = LogEventArgs.LogLevelEnum.Debug, Message = msg });
        }

        public static void Info(string msg)
        {
            doLog(new LogEventArgs { Level = LogEventArgs.LogLevelEnum.Info, Message = msg });
        }

        public static void Warn(string msg)
        {
            doLog(new LogEventArgs { Level = LogEventArgs.LogLevelEnum.Warn, Message = msg });
        }

        public static void Trace(string msg, params object[] args)
        {
            doLog(new LogEventArgs { Level = LogEventArgs.LogLevelEnum.Trace, Message = msg });
        }

        public static void Error(string msg)
        {
            doLog(new LogEventArgs { Level = LogEventArgs.LogLevelEnum.Error, Message = msg });
        }

        public static void Fatal(string msg)
        {
            doLog(new LogEventArgs { Level = LogEventArgs.LogLevelEnum.Fatal, Message = msg });
        }
    }
}
