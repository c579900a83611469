/*
 * Declares static P/Invoke bindings to a native logging library, with the enums and structs passed
 * to it by value. The instance constructor does nothing, since every entry point is static. Init
 * takes an XLogConfig and a size limit, Write takes an XLoggerInfo header plus a raw message
 * pointer, and Flush and Release take no arguments.
 */
using System;
using System.Runtime.InteropServices;

namespace Zaldato.CommonLog
{
    public class XloggerWrapper
    {
        /// <summary>
        /// The path is relative, so it is resolved at the first call, and a missing file shows up
        /// then as DllNotFoundException.
        /// </summary>
        private const string XLogLibrary = "x86\\XlogWrapper.dll";

        public XloggerWrapper()
        {
            
        }
        
        [DllImport(XLogLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Init(XLogConfig config, ulong maxSize);

        [DllImport(XLogLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Write(XLoggerInfo info, IntPtr msg);

        [DllImport(XLogLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Flush();

        [DllImport(XLogLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Release();

        public enum TAppenderMode
        {
            kAppenderAsync = 0,
            kAppenderSync = 1
        }

        public enum TCompressMode
        {
            kZlib = 0,
            kZstd = 1
        }

        /// <summary>
        /// The struct is laid out sequentially, so its field order must match the native struct.
        /// </summary>
        public struct XLogConfig
        {
            public TAppenderMode mode;
            public string logDir;
            public string namePrefix;
            public string pubKey;
            public TCompressMode compressMode;
            public int compressLevel;
            public string cacheDir;
            public int cacheDays;
        }

        public enum TLogLevel
        {
            kLevelAll,
            /// <summary>
            /// Both kLevelAll and kLevelVerbose equal 0, so kLevelDebug is 1 and kLevelNone is 6.
            /// </summary>
            kLevelVerbose = 0,
            kLevelDebug,
            kLevelInfo,
            kLevelWarn,
            kLevelError,
            kLevelFatal,
            kLevelNone
        }

        public struct timeval
        {
            public int tv_sec;
            public int tv_usec;
        }
        public struct XLoggerInfo
        {
            public TLogLevel level;
            /// <summary>
            /// The tag, file name and function name are raw pointers, so the caller supplies and
            /// frees those strings.
            /// </summary>
            public IntPtr tag;
            public IntPtr filename;
            public IntPtr funcname;
            public int line;
            public timeval timeval;
            public long pid;
            public long tid;
            public long maintid;
            public int traceLog;
        }
    }
}
