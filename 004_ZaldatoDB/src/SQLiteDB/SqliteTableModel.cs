/*
 * Maps a model type to a SQLite table by reflection. It picks the storable public properties as
 * columns, chooses their kind from the property type, and chooses the primary key from [Key] or
 * else a property named KeyID. CreateSql and IndexSqls produce the statements that SQLiteCommon
 * runs at init. SQLiteHelper uses Columns and Keys, in the same order, for both SQL text and
 * parameter values.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zaldato.DataModel.Attributes;

namespace Zaldato.DB.SQLiteDB
{
    class SqliteTableModel
    {
        private string tableName;
        private List<SqliteColumnModel> columns;

        /// <summary>
        /// Columns are the public read/write properties of the model that are not [DBIgnore];
        /// the [Key] properties (else KeyID) form the primary key.
        /// </summary>
        public SqliteTableModel(Type modelType)
        {
            ModelType = modelType;
            // The table takes the simple type name, so the same model always uses the same table.
            tableName = modelType.Name;
            columns = new List<SqliteColumnModel>();
            // When derived and base classes declare the same property name, only the first one
            // returned is kept. Indexers, read-only or write-only properties, and [DBIgnore]
            // properties are dropped.
            var props = modelType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .GroupBy(p => p.Name).Select(g => g.First())
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && !Has<DBIgnoreAttribute>(p)).ToList();
            bool hasKey = props.Any(p => Has<KeyAttribute>(p));
            foreach (var p in props)
            {
                EnumSqliteColumnType? type = GetColumnType(p.PropertyType);
                // Properties whose type has no column kind, such as a list, are skipped and never
                // stored.
                if (type.HasValue)
                {
                    // One [Key] anywhere turns KeyID into an ordinary column unless KeyID itself
                    // carries [Key].
                    bool isKey = hasKey ? Has<KeyAttribute>(p) : p.Name == "KeyID";
                    columns.Add(new SqliteColumnModel(p, type.Value, isKey, Has<IndexAttribute>(p)));
                }
            }
        }

        public string TableName
        {
            get { return tableName; }
        }

        public List<SqliteColumnModel> Columns
        {
            get { return columns; }
        }

        public Type ModelType { get; private set; }

        public List<SqliteColumnModel> Keys
        {
            // The key list is rebuilt on each call in column order; update and delete parameters
            // rely on this order.
            get { return columns.Where(c => c.IsPrimaryKey).ToList(); }
        }

        public string CreateSql
        {
            get
            {
                // For example, this yields "CREATE TABLE IF NOT EXISTS User (KeyID TEXT NOT NULL,
                // Age INTEGER, PRIMARY KEY (KeyID))".
                return "CREATE TABLE IF NOT EXISTS " + tableName + " (" + string.Join(", ", columns.Select(c => c.Definition))
                    + ", PRIMARY KEY (" + string.Join(", ", Keys.Select(c => c.ColumnName)) + "))";
            }
        }

        public IEnumerable<string> IndexSqls
        {
            get
            {
                // Key columns are skipped because the primary key already has its own index. For
                // example, [Index] Name on User gives index IX_User_Name.
                return columns.Where(c => c.IsIndex && !c.IsPrimaryKey).Select(c =>
                    "CREATE INDEX IF NOT EXISTS IX_" + tableName + "_" + c.ColumnName + " ON " + tableName + " (" + c.ColumnName + ")");
            }
        }

        private static bool Has<T>(PropertyInfo p) where T : Attribute
        {
            // Key, Index and DBIgnore are not inherited, so each declaration up the hierarchy is checked.
            for (Type t = p.DeclaringType; t != null; t = t.BaseType)
            {
                // DeclaredOnly picks the declaration on t itself, so attributes on a base
                // declaration are also seen.
                var declared = t.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (declared != null && declared.IsDefined(typeof(T), false))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Text for strings, JSON and fractions, Integer for bool, int and enums, Long for long; other types are not stored.
        /// </summary>
        private static EnumSqliteColumnType? GetColumnType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Nullable types are unwrapped first, so long? also becomes Long.
            if (type == typeof(long) || type == typeof(ulong))
            {
                return EnumSqliteColumnType.Long;
            }
            if (type.IsEnum || type == typeof(bool) || type == typeof(int) || type == typeof(uint) || type == typeof(short) || type == typeof(ushort) || type == typeof(byte))
            {
                return EnumSqliteColumnType.Integer;
            }
            // DateTime also gets a Text column.
            if (type == typeof(string) || typeof(JToken).IsAssignableFrom(type) || type == typeof(double) || type == typeof(float) || type == typeof(decimal) || type == typeof(DateTime))
            {
                return EnumSqliteColumnType.Text;
            }
            return null;
        }
    }
}
