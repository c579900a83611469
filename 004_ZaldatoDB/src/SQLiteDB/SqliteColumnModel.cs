namespace Zaldato.DB.SQLiteDB
{
    class SqliteColumnModel
    {
        /// <summary>
        /// Column definition fields used to build table SQL.
        /// </summary>
        private string columnName;
        private EnumSqliteColumnType columnType;
        private string defaultValue;
        private bool isPrimaryKey;
        private bool isNotNull;
    }
}
