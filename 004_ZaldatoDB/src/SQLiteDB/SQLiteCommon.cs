/*
 * Holds the process-wide SQLite state: the lock that serializes all use of the connection, caches
 * of table models and generated SQL, and the flag that the tables exist. CreateTables finds the
 * classes that own a table and creates each table and its indexes in one transaction before
 * setting the flag. GetTable and GetDBType map any model type, including a subclass, to the table
 * that stores it.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Zaldato.DataModel.Attributes;

namespace Zaldato.DB.SQLiteDB
{
    class SQLiteCommon
    {
        /// <summary>
        /// SQLiteOperator takes this lock for open, close, transactions and every statement, so
        /// only one thread touches the connection at a time.
        /// </summary>
        public static readonly object TransactionLock = new object(); 

        /// <summary>
        /// Keyed by the table-owning type's simple name; entries survive Reset and are reused after
        /// the database is reopened.
        /// </summary>
        public static ConcurrentDictionary<string, SqliteTableModel> CacheTables = new ConcurrentDictionary<string, SqliteTableModel>();
        /// <summary>
        /// The delete, update and insert SQL is built once per table and then reused; the insert
        /// cache key also includes the conflict clause.
        /// </summary>
        public static ConcurrentDictionary<string, string> CacheDeleteSql = new ConcurrentDictionary<string, string>();
        public static ConcurrentDictionary<string, string> CacheUpdateSql = new ConcurrentDictionary<string, string>();
        public static ConcurrentDictionary<string, string> CacheInsertSql = new ConcurrentDictionary<string, string>();

        private static bool isInitialized;
        private static SqliteTableModel currentTable;

        public static bool IsInitialized
        {
            get { return isInitialized; }
        }

        /// <summary>
        /// Creates the table (and indexes) of every [DB] model of the assembly.
        /// </summary>
        public static void CreateTables(Assembly modelAssembly)
        {
            // Only classes that own their table are selected, so a subclass stored in a base
            // class's table does not create a table of its own.
            var types = modelAssembly.GetTypes().Where(t => t.IsClass && GetDBType(t) == t);
            // All tables are created in one transaction, so a failing statement rolls back every
            // table and leaves isInitialized false.
            SQLiteOperator.Instance.RunInTransaction(() =>
            {
                foreach (var type in types)
                {
                    currentTable = GetTable(type);
                    // IF NOT EXISTS leaves an existing table as it is, including when the model
                    // has gained properties since the table was created.
                    SQLiteOperator.Instance.ExecuteNonQuery(currentTable.CreateSql);
                    foreach (var sql in currentTable.IndexSqls)
                    {
                        SQLiteOperator.Instance.ExecuteNonQuery(sql);
                    }
                }
                return true;
            });
            isInitialized = true;
        }

        public static void Reset()
        {
            isInitialized = false;
            currentTable = null;
        }

        /// <summary>
        /// The table a model of this type is stored in.
        /// </summary>
        public static SqliteTableModel GetTable(Type type)
        {
            Type dbType = GetDBType(type);
            if (dbType == null)
            {
                throw new ArgumentException(type + " is not stored in the database");
            }
            // Every subclass that maps to the same table gets the same cached model.
            return CacheTables.GetOrAdd(dbType.Name, _ => new SqliteTableModel(dbType));
        }

        /// <summary>
        /// The class that owns the table: the nearest [DB] class, or the base class that [DBTypeName] names.
        /// </summary>
        private static Type GetDBType(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                // DBTypeName is searched from t upward for a class with that simple name. If no
                // class matches, the loop falls through to the DB check on t.
                var typeName = t.GetCustomAttribute<DBTypeNameAttribute>(false);
                if (typeName != null)
                {
                    for (Type b = t; b != null; b = b.BaseType)
                    {
                        if (b.Name == typeName.TypeName)
                        {
                            return b;
                        }
                    }
                }
                // DBIgnore on t skips t and moves the search to its base. For example, B : A where
                // A has [DB] and B has no attributes maps to A, so B rows go to table A.
                if (t.IsDefined(typeof(DBAttribute), false) && !t.IsDefined(typeof(DBIgnoreAttribute), false))
                {
                    return t;
                }
            }
            return null;
        }
    }
}
