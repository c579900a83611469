using Zaldato.DB.Common;
using Zaldato.DB.Interfaces;
using Zaldato.DB.SQLiteDB;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using System.Collections.Generic;
using System.Linq;

namespace Zaldato.DB.Providers
{
    /// <summary>
    /// Message reads of one chat (Str0) from the local store.
    /// </summary>
    [ActionArr(
      ActionTypes.GetConversation,
      ActionTypes.GetRecentMessages,
      ActionTypes.GotoMessage,
      ActionTypes.GetLocalFileMessages,
      ActionTypes.GetFailedMessage,
      ActionTypes.ActionType_MessagesGetListWithQuery,
      ActionTypes.ActionType_ClearChatHistory)]
    class MessageProvider : IDBProvide
    {
        public TaskResult Execute(ActionTypes actionTyp, ActionParamer parms)
        {
            var dao = new SQLiteDAO<MessageModel>();
            // A count (Int0) of 0 or less reads without limit.
            int limit = parms.Int0 > 0 ? parms.Int0 : -1;
            List<MessageModel> messages;
            switch (actionTyp)
            {
                case ActionTypes.GetConversation:
                case ActionTypes.GetRecentMessages:
                    // The newest messages up to TimeStamp1, oldest first.
                    messages = dao.GetFilter("ConvBuid = @p0 AND TimestampNano <= @p1 ORDER BY TimestampNano DESC LIMIT @p2", parms.Str0, parms.TimeStamp1, limit);
                    messages.Reverse();
                    break;
                case ActionTypes.GotoMessage:
                    // The messages from the target's send time (TimeStamp0) on.
                    messages = dao.GetFilter("ConvBuid = @p0 AND SentTimestamp >= @p1 ORDER BY SentTimestamp LIMIT @p2", parms.Str0, parms.TimeStamp0, limit);
                    break;
                case ActionTypes.GetLocalFileMessages:
                    // File messages older than TimeStamp0 (all when it is 0), newest first.
                    messages = dao.GetFilter("ConvBuid = @p0 AND MessageContentType = @p1 AND (@p2 <= 0 OR TimestampNano < @p2) ORDER BY TimestampNano DESC LIMIT @p3",
                        parms.Str0, (int)MessageContentType.File, parms.TimeStamp0, limit);
                    break;
                case ActionTypes.GetFailedMessage:
                    // Own sends the server never took (negative TimestampNano), sent from TimeStamp0 to TimeStamp1.
                    messages = dao.GetFilter("ConvBuid = @p0 AND TimestampNano < 0 AND SentTimestamp BETWEEN @p1 AND @p2 ORDER BY SentTimestamp DESC LIMIT @p3",
                        parms.Str0, parms.TimeStamp0, parms.TimeStamp1, limit);
                    break;
                case ActionTypes.ActionType_MessagesGetListWithQuery:
                    // The messages carrying one of the object ids, given as quoted list in Str1.
                    var ids = parms.Str1.SplitQuotedList();
                    messages = dao.GetFilter("ConvBuid = @p0 AND ObjectId IN (" + string.Join(", ", ids.Select((id, i) => "@p" + (i + 1))) + ")",
                        new object[] { parms.Str0 }.Concat(ids).ToArray());
                    break;
                case ActionTypes.ActionType_ClearChatHistory:
                    dao.Delete("ConvBuid = @p0", parms.Str0);
                    new SQLiteDAO<MessageLinkModel>().Delete("ChaterKeyId = @p0", parms.Str0);
                    return new TaskResult { ResultType = TaskResultTypes.Success, AsyncKey = parms.Str0 };
                default:
                    return new TaskResult { ResultType = TaskResultTypes.Fail };
            }
            return new TaskResult { ResultType = TaskResultTypes.Success, Data = messages, AsyncKey = parms.Str0 };
        }
    }
}
