/*
 * Carries out the low-level database actions on the single SQLite connection. InitDB opens the
 * user's database file and creates every table; CloseDB closes the connection and clears the
 * initialized flag. Write actions convert Target or Models into a list and pass it to
 * SQLiteHelper, and Written turns the row count into the result. Read actions resolve a model type
 * from Str0 in the model assembly and return the models they find as Data.
 */
using Zaldato.DB.Common;
using Zaldato.DB.Interfaces;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.DataCommon.Storage;
using Zaldato.DB.SQLiteDB;
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace Zaldato.DB.Excutors
{
    /// <summary>
    /// DBMarket routes each of these actions to one shared instance of this class; any other
    /// DBActionTypes value has no executor.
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
        /// Model types are resolved only within this assembly, which is the one holding BaseModel.
        /// </summary>
        private static Assembly CurrentAssembly=null;

        public SQLiteExcutor()
        {
            if (CurrentAssembly == null)
            {
                CurrentAssembly = typeof(BaseModel).Assembly;
            }
        }

        /// <summary>
        /// Writes take Target or Models; reads take the model's type name in Str0 and keys in Str1.
        /// </summary>
        public TaskResult Execute(DBActionTypes actionTp, ActionParamer parms)
        {
            switch (actionTp)
            {
                case DBActionTypes.InitDB:
                    return InitDB();
                case DBActionTypes.CloseDB:
                    // The connection is closed first, then the flag is reset, so DbHasInit reports
                    // false after CloseDB.
                    SQLiteOperator.Instance.Close();
                    SQLiteCommon.Reset();
                    return Result(true, null);
                case DBActionTypes.Add:
                    // Inserts count as success even when they write zero rows. For example, OR
                    // IGNORE on an existing key gives Success with Flag 0.
                    return Written(SQLiteHelper.Insert(Models(parms)), true);
                case DBActionTypes.AddOrIgnore:
                    return Written(SQLiteHelper.Insert(Models(parms), "OR IGNORE"), true);
                case DBActionTypes.AddOrReplace:
                    return Written(SQLiteHelper.Insert(Models(parms), "OR REPLACE"), true);
                case DBActionTypes.Update:
                    return Written(SQLiteHelper.Update(Models(parms)), false);
                case DBActionTypes.Delete:
                    return Written(SQLiteHelper.Delete(Models(parms)), false);
                case DBActionTypes.GetALL:
                    return Result(true, SQLiteHelper.Query(ModelType(parms), null));
                case DBActionTypes.GetByKeyID:
                    // Str1 is the raw key value, not quoted; a miss gives Fail with null Data.
                    var model = SQLiteHelper.GetByKey(ModelType(parms), parms.Str1);
                    return Result(model != null, model);
                case DBActionTypes.GetByKeyIDs:
                    // Str1 holds quoted literals: "'a','b'" looks up keys a and b. Keys that are
                    // not found are simply absent from the list.
                    return Result(true, SQLiteHelper.GetByKeys(ModelType(parms), parms.Str1.SplitQuotedList()));
                case DBActionTypes.GetFirst:
                    // The condition yields "WHERE 1 = 1 LIMIT 1". With no ORDER BY, "first" is
                    // whichever row SQLite returns first.
                    var first = SQLiteHelper.Query(ModelType(parms), "1 = 1 LIMIT 1").FirstOrDefault();
                    return Result(first != null, first);
                case DBActionTypes.DeleteTableData:
                    // A null condition deletes every row of the table; the result succeeds even
                    // when the table was already empty.
                    return Written(SQLiteHelper.DeleteWhere(ModelType(parms), null), true);
                default:
                    // Actions that reach this switch without a case fail with no Info.
                    return Result(false, null);
            }
        }

        /// <summary>
        /// Opens the user's database file (UserStorage) and creates the tables; a second init fails.
        /// </summary>
        private TaskResult InitDB()
        {
            // Without this check, a second Open would replace the live connection; instead the
            // caller learns which file is in use.
            if (SQLiteOperator.Instance.IsOpen)
            {
                return new TaskResult { ResultType = TaskResultTypes.Fail, Info = "The database is already open: " + SQLiteOperator.Instance.DBPath };
            }
            string path = UserStorage.Instance.GetDBPath();
            // The connection must be open before CreateTables runs, because the table creation
            // happens inside a transaction on that connection.
            SQLiteOperator.Instance.Open(path);
            SQLiteCommon.CreateTables(CurrentAssembly);
            return new TaskResult { ResultType = TaskResultTypes.Success, Info = path };
        }

        private static IList Models(ActionParamer parms)
        {
            // Models takes precedence over Target. With neither set, the list is empty: Add then
            // succeeds with Flag 0, while Update and Delete fail.
            return parms.Models ?? (parms.Target != null ? new object[] { parms.Target } : new object[0]);
        }

        /// <summary>
        /// The model type named by Str0, e.g. typeof(UserModel).ToString().
        /// </summary>
        private static Type ModelType(ActionParamer parms)
        {
            // GetType needs the namespace-qualified name. A null or unknown Str0 throws, and
            // DBMarket turns that exception into Fail.
            Type type = CurrentAssembly.GetType(parms.Str0 ?? string.Empty);
            if (type == null)
            {
                throw new ArgumentException("Unknown model type: " + parms.Str0);
            }
            return type;
        }

        /// <summary>
        /// Flag holds the rows written; an update or delete that finds no row fails.
        /// </summary>
        private static TaskResult Written(int rows, bool isInsert)
        {
            // For example, an Update that matches no key gives rows = 0 and fails, while an insert
            // of 0 rows still succeeds.
            return new TaskResult { ResultType = isInsert || rows > 0 ? TaskResultTypes.Success : TaskResultTypes.Fail, Flag = rows };
        }

        private static TaskResult Result(bool success, object data)
        {
            return new TaskResult { ResultType = success ? TaskResultTypes.Success : TaskResultTypes.Fail, Data = data };
        }
    }
}
