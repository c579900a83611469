using Zaldato.DB.Common;
using Zaldato.DB.Interfaces;
using Zaldato.DB.SQLiteDB;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;

namespace Zaldato.DB.Providers
{
    /// <summary>
    /// The stored chat list and the users and groups it names.
    /// </summary>
    [ActionArr(
      ActionTypes.GetChaters,
      ActionTypes.TryReloadChatListFromDb,
      ActionTypes.GetPersonModels,
      ActionTypes.GetGroupModels)]
    class ChaterProvider : IDBProvide
    {
        public TaskResult Execute(ActionTypes actionTyp, ActionParamer parms)
        {
            switch (actionTyp)
            {
                case ActionTypes.GetChaters:
                    // Flag 0 tells the chat list that these chats are the local ones.
                    return new TaskResult { ResultType = TaskResultTypes.Data, Data = new SQLiteDAO<ChaterModel>().GetFilter(null), Flag = 0 };
                case ActionTypes.TryReloadChatListFromDb:
                    var chater = new SQLiteDAO<ChaterModel>().GetByKey(parms.Str0);
                    return new TaskResult { ResultType = chater != null ? TaskResultTypes.Success : TaskResultTypes.Fail, Data = chater };
                case ActionTypes.GetPersonModels:
                    // Str0 is a list of quoted ids: 'a','b'.
                    return new TaskResult { ResultType = TaskResultTypes.Success, Data = new SQLiteDAO<UserModel>().GetByKeys(parms.Str0.SplitQuotedList()) };
                case ActionTypes.GetGroupModels:
                    return new TaskResult { ResultType = TaskResultTypes.Success, Data = new SQLiteDAO<GroupModel>().GetByKeys(parms.Str0.SplitQuotedList()) };
                default:
                    return new TaskResult { ResultType = TaskResultTypes.Fail };
            }
        }
    }
}
