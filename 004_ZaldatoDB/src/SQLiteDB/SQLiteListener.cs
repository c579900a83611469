using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using Zaldato.CommonLog;

namespace Zaldato.DB.SQLiteDB
{
    internal class SQLiteListener
    {
        /// <summary>
        /// Interval of one second.
        /// </summary>
        private const double _markIntervalSec = 1;

        /// <summary>
        /// Runs one statement and logs it when it takes longer than the interval.
        /// </summary>
        public static T Mark<T>(string sql, Func<T> run)
        {
            var watch = Stopwatch.StartNew();
            T result = run();
            if (watch.Elapsed.TotalSeconds > _markIntervalSec)
            {
                LogHelper.Warn(string.Format("[SQLite slow]{0:F1}s: {1}", watch.Elapsed.TotalSeconds, sql));
            }
            return result;
        }
    }
}
