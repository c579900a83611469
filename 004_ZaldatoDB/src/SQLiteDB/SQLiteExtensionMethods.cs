using System.Collections.Concurrent;
using System.Data.SQLite;

namespace Zaldato.DB.SQLiteDB
{
    /// <summary>
    /// Extension methods over System.Data.SQLite types.
    /// </summary>
    public static class SQLiteExtensionMethods
    {
    }
}
