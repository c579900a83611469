using System;

namespace apm_win.src.common
{
    /// <summary>
    /// Tracks process uptime from the first init() call, in milliseconds.
    /// </summary>
    class Clock
    {
        /** The time of init() in the same time base as uptimeMillis() */
        private static long processCreateTime;


        public static void init()
        {
            // Only the first call sets the base, so later calls cannot move it.
            if (processCreateTime == 0)
            {
                processCreateTime = uptimeMillis();
            }
        }

        public static long processUptimeMillis()
        {
            return uptimeMillis() - processCreateTime;
        }

        /**
    * Returns milliseconds since the system started.
    */

        private static long uptimeMillis()
        {
            // TickCount is an int that wraps after about 24.9 days, so differences can turn
            // negative across a wrap.
            return Environment.TickCount;
        }
    }
}
