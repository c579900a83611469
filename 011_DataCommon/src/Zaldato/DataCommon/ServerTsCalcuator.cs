/*
 * Estimates the current server time in milliseconds from a stored server timestamp plus the local
 * ticks elapsed since it was stored. It returns zero until HandleNameChannel receives a nonzero
 * value.
 */
using System;

namespace Zaldato.DataCommon
{
    public class ServerTsCalcuator
    {
        private static ulong baseLocalTs = 0;
        private static ulong baseServerTs = 0;

        public static void HandleNameChannel(ulong tsNano)
        {
            if (tsNano <= 0)
            {
                return;
            }
            baseLocalTs = (uint)Environment.TickCount;
            baseServerTs = tsNano / 1000000;
        }

        public static ulong NowServerTimeStamp()
        {
            if (baseServerTs <= 0)
            {
                return 0;
            }
            // Unsigned subtraction wraps around. For example, base 4294967290 and now 4 gives 10
            // elapsed milliseconds.
            return baseServerTs + unchecked((uint)Environment.TickCount - (uint)baseLocalTs);
        }
    }
}
