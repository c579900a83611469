using System.Collections.Concurrent;
using System.Security.Cryptography;

namespace Zaldato.DB.SQLiteDB
{
    class SQLiteHelper
    {
        /// <summary>
        /// Shared lock for the static members of this helper.
        /// </summary>
        private static object lockObj = new object();
    }
}
