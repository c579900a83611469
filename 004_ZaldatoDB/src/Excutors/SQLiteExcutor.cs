using Zaldato.DB.Common;
using Zaldato.DB.Interfaces;
using Zaldato.DataModel.Structs;
using Zaldato.DB.SQLiteDB;
using System.Reflection;

namespace Zaldato.DB.Excutors
{
    /// <summary>
    /// Every action listed here is routed to this executor; WriteVersion and ReadVersion are not.
    /// </summary>
    [DBActionArr(
  DBActionTypes.InitDB,
  DBActionTypes.CloseDB,

  DBActionTypes.Add,
  DBActionTypes.Delete,
  DBActionTypes.Update,
  DBActionTypes.GetALL,

  DBActionTypes.GetByKeyID,
  DBActionTypes.GetByKeyIDs,
  DBActionTypes.GetFirst,
  DBActionTypes.DeleteTableData,
  DBActionTypes.AddOrIgnore,
  DBActionTypes.AddOrReplace
  )]

    public class SQLiteExcutor : IDBExecute
    {
        /// <summary>
        /// Starts null; holds the assembly once set.
        /// </summary>
        private static Assembly CurrentAssembly=null;


    }
}
