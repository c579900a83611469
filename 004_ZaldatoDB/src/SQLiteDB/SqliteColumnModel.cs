/*
 * Describes one table column mapped to a model property: its name, storage kind, key and index
 * flags, and its text in CREATE TABLE.
 */
using System.Reflection;

namespace Zaldato.DB.SQLiteDB
{
    class SqliteColumnModel
    {
        private string columnName;
        private EnumSqliteColumnType columnType;
        private string defaultValue;
        private bool isPrimaryKey;
        private bool isNotNull;

        public SqliteColumnModel(PropertyInfo property, EnumSqliteColumnType columnType, bool isPrimaryKey, bool isIndex)
        {
            Property = property;
            columnName = property.Name;
            this.columnType = columnType;
            this.isPrimaryKey = isPrimaryKey;
            // Only key columns are NOT NULL; every other column accepts NULL, which reads back as
            // the property's default.
            isNotNull = isPrimaryKey;
            IsIndex = isIndex;
        }

        public string ColumnName
        {
            get { return columnName; }
        }

        public EnumSqliteColumnType ColumnType
        {
            get { return columnType; }
        }

        public bool IsPrimaryKey
        {
            get { return isPrimaryKey; }
        }

        public bool IsIndex { get; private set; }

        /// <summary>
        /// The model property the column is read from and written to.
        /// </summary>
        public PropertyInfo Property { get; private set; }

        /// <summary>
        /// The column's part of CREATE TABLE, e.g. "KeyID TEXT NOT NULL".
        /// </summary>
        public string Definition
        {
            get
            {
                // Long and Integer both map to INTEGER, so a Long column named Ts becomes "Ts
                // INTEGER", and a key column becomes "KeyID TEXT NOT NULL".
                string sql = columnName + (columnType == EnumSqliteColumnType.Text ? " TEXT" : " INTEGER");
                if (isNotNull)
                {
                    sql += " NOT NULL";
                }
                return sql;
            }
        }
    }
}
