/*
 * Low-level database actions that DBMarket routes by value; an action that no registered executor
 * lists gets a failed result.
 */
namespace Zaldato.DB.Common
{
    public enum DBActionTypes
    {
        DoNoth=0,
        InitDB = 1,
        CloseDB = 2,
        WriteVersion = 3,
        ReadVersion = 4,

        Delete = 5,
        Update = 6,
        Add = 7,
        GetALL = 8,
        GetByKeyID=9,
        GetByKeyIDs = 10,
        GetFirst = 11,
        DeleteTableData=12,
        AddOrIgnore=13,
        AddOrReplace=14,
    }
}
