// Stand-in for the native x86\XlogWrapper.dll (Init, Write, Flush, Release) that
// Zaldato.CommonLog.XloggerWrapper binds to; the DLL is absent. It writes plain, uncompressed
// text lines to <logDir>/<namePrefix>_<yyyyMMdd>[_n].xlog instead of the native engine's
// compressed log.
using System;
using System.IO;
using System.Runtime.InteropServices;
using static Zaldato.CommonLog.XloggerWrapper;

namespace Xlog
{
    public static class XlogWrapperDll
    {
        private static readonly object locker = new object();
        private static XLogConfig config;
        private static ulong maxFileSize;
        private static StreamWriter writer;
        private static string writerPath;

        public static void Init(XLogConfig cfg, ulong maxSize)
        {
            lock (locker)
            {
                config = cfg;
                maxFileSize = maxSize;
                Directory.CreateDirectory(cfg.logDir);
            }
        }

        /// <summary>
        /// msg points to a NUL-terminated UTF-8 string; the caller keeps it alive until this returns.
        /// </summary>
        public static void Write(XLoggerInfo info, IntPtr msg)
        {
            lock (locker)
            {
                if (config.logDir == null)
                    return;
                var time = DateTimeOffset.FromUnixTimeSeconds(info.timeval.tv_sec)
                    .AddTicks(info.timeval.tv_usec * 10L).ToLocalTime();
                string line = string.Format("[{0}][{1:yyyy-MM-dd HH:mm:ss.fff}][{2}, {3}{4}][{5}][{6}, {7}, {8}] {9}",
                    LevelName(info.level), time, info.pid, info.tid, info.tid == info.maintid ? "*" : "",
                    PtrToString(info.tag), PtrToString(info.filename), PtrToString(info.funcname), info.line,
                    PtrToString(msg));
                EnsureWriter(time);
                writer.WriteLine(line);
            }
        }

        public static void Flush()
        {
            lock (locker)
            {
                writer?.Flush();
            }
        }

        public static void Release()
        {
            lock (locker)
            {
                writer?.Dispose();
                writer = null;
                writerPath = null;
                config = default(XLogConfig);
            }
        }

        /// <summary>
        /// One file a day; a file that reaches maxSize (0 means no limit) is followed by _1, _2, ...
        /// </summary>
        private static void EnsureWriter(DateTimeOffset time)
        {
            string prefix = Path.Combine(config.logDir, config.namePrefix + "_" + time.ToString("yyyyMMdd"));
            string path = prefix + ".xlog";
            for (int i = 1; maxFileSize > 0 && File.Exists(path) && (ulong)new FileInfo(path).Length >= maxFileSize; i++)
            {
                path = prefix + "_" + i + ".xlog";
            }
            if (path == writerPath)
                return;
            writer?.Dispose();
            writer = new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
            writerPath = path;
        }

        private static string LevelName(TLogLevel level)
        {
            switch (level)
            {
                case TLogLevel.kLevelVerbose: return "V";
                case TLogLevel.kLevelDebug: return "D";
                case TLogLevel.kLevelInfo: return "I";
                case TLogLevel.kLevelWarn: return "W";
                case TLogLevel.kLevelError: return "E";
                case TLogLevel.kLevelFatal: return "F";
                default: return "N";
            }
        }

        private static string PtrToString(IntPtr ptr)
        {
            return ptr == IntPtr.Zero ? "" : Marshal.PtrToStringUTF8(ptr);
        }
    }
}
