// Stand-in for the native apm-nativecrash.dll client, which can't be had: the folder it writes
// native crash dumps into (read back by apm_win's nativeCrashPlugins on the next start). A managed
// process can't catch a native crash itself, so starting the handler only makes sure the folder is
// there.
using System;
using System.IO;

namespace APMnativecrash
{
    public static class apmNativeCrashClient
    {
        public static string getNativeReportsDirPath()
        {
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            return string.IsNullOrEmpty(appData) ? null : Path.Combine(appData, "zaldato", "apmsdk", "native_reports");
        }

        public static void startCrashHandler()
        {
            string path = getNativeReportsDirPath();
            if (path != null)
                Directory.CreateDirectory(path);
        }
    }
}
