using System.Collections.Concurrent;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

namespace Zaldato.DB.SQLiteDB
{
    sealed class SQLiteOperator
    {
        /// <summary>
        /// Single shared operator instance; null until created.
        /// </summary>
        private static SQLiteOperator _instance = null;
        private string password = null;
        private string dbPath = null;
        private SQLiteTransaction sqliteTrans = null;
        private SQLiteConnection sqliteConn = null;
        /// <summary>
        /// True while a transaction is open on the connection.
        /// </summary>
        private bool isRunTrans = false;
        private bool isOpen = false;
    }
}
