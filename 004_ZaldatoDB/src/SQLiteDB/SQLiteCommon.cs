using System.Collections.Concurrent;

namespace Zaldato.DB.SQLiteDB
{
    class SQLiteCommon
    {
        /// <summary>
        /// Shared lock so only one transaction runs at a time.
        /// </summary>
        public static readonly object TransactionLock = new object(); 

        /// <summary>
        /// Table definitions keyed by string, kept for reuse across calls.
        /// </summary>
        public static ConcurrentDictionary<string, SqliteTableModel> CacheTables = new ConcurrentDictionary<string, SqliteTableModel>();
        /// <summary>
        /// Generated SQL statements keyed by string, so each is built once.
        /// </summary>
        public static ConcurrentDictionary<string, string> CacheDeleteSql = new ConcurrentDictionary<string, string>();
        public static ConcurrentDictionary<string, string> CacheUpdateSql = new ConcurrentDictionary<string, string>();
        public static ConcurrentDictionary<string, string> CacheInsertSql = new ConcurrentDictionary<string, string>();

        private static bool isInitialized;
        private static SqliteTableModel currentTable;
    }
}
