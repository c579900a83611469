using System;
using System.Threading;

namespace Zaldato.CommonHelper
{
    /// <summary>
    /// Unix-epoch timestamps: milliseconds, or nanoseconds where the name says Nano.
    /// </summary>
    public static class TimeHelper
    {
        private static long lastSentTimeStampNano;

        public static long GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public static long GetTimeStampNano()
        {
            return (DateTime.UtcNow.Ticks - DateTime.UnixEpoch.Ticks) * 100;
        }

        /// <summary>
        /// Like GetTimeStampNano, but each call returns more than the one before, so messages sent
        /// within the same clock tick still sort in the order they were made.
        /// </summary>
        public static long GetSentTimeStampNano()
        {
            long now = GetTimeStampNano();
            while (true)
            {
                long last = Interlocked.Read(ref lastSentTimeStampNano);
                long next = now > last ? now : last + 1;
                if (Interlocked.CompareExchange(ref lastSentTimeStampNano, next, last) == last)
                    return next;
            }
        }

        /// <summary>
        /// Milliseconds since the epoch to local time.
        /// </summary>
        public static DateTime TimestampToDateTime(long timestamp)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(timestamp).LocalDateTime;
        }
    }
}
