using System.Collections.Concurrent;

namespace Zaldato.DB.SQLiteDB
{
    internal class SQLiteListener
    {
        /// <summary>
        /// Interval of one second.
        /// </summary>
        private const double _markIntervalSec = 1;
    }
}
