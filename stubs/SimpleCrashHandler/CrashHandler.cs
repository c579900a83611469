// Stand-in for the SimpleCrashHandler native library, which can't be had: it calls back with the
// facts of a native crash. A managed process can't catch its own native crash, so the callback
// given to Start is never raised here.
using System;

namespace SimpleCrashHandler
{
    public class CrashDataManaged
    {
        public string crashLib;
        public string stackTrace;
        public string crashTag;
        public string crashTime;
    }

    public static class CrashHandler
    {
        public static void Start(Action<CrashDataManaged> onCrash)
        {
        }
    }
}
