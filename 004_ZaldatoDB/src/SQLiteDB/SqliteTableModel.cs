using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace Zaldato.DB.SQLiteDB
{
    class SqliteTableModel
    {
        /// <summary>
        /// A table name and its column definitions.
        /// </summary>
        private string tableName;
        private List<SqliteColumnModel> columns;
    }
}
