using Zaldato.DB.Common;
using Zaldato.DB.Interfaces;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.DB.SQLiteDB;

namespace Zaldato.DB.Excutors
{
    /// <summary>
    /// Named versions (ChatsVersion, ContactsVersion, EmojiVersion_xx), one VersionModel row each.
    /// </summary>
    [DBActionArr(DBActionTypes.WriteVersion, DBActionTypes.ReadVersion)]
    public class VersionExcutor : IDBExecute
    {
        /// <summary>
        /// WriteVersion stores Str1 under the name Str0; ReadVersion gives the version of Str0 in Data.
        /// </summary>
        public TaskResult Execute(DBActionTypes actionTp, ActionParamer parms)
        {
            if (actionTp == DBActionTypes.WriteVersion)
            {
                var model = new VersionModel { KeyID = parms.Str0, VersionName = parms.Str0, Version = parms.Str1 };
                SQLiteHelper.Insert(new[] { model }, "OR REPLACE");
                return new TaskResult { ResultType = TaskResultTypes.Success };
            }
            var stored = new SQLiteDAO<VersionModel>().GetByKey(parms.Str0);
            return new TaskResult
            {
                ResultType = stored != null ? TaskResultTypes.Success : TaskResultTypes.Fail,
                Data = stored?.Version
            };
        }
    }
}
