/*
 * Column kinds; SqliteColumnModel writes Text as TEXT and both other kinds as INTEGER.
 */
namespace Zaldato.DB.SQLiteDB
{
    enum EnumSqliteColumnType
    {
        Text,
        Integer,
        Long
    }
}
