/*
 * Maintains message links, which record the time spans of a chat whose messages are stored.
 * AddLink merges a new span with every stored span of the same chat that overlaps or touches it,
 * then replaces those rows with one union row. This read-delete-insert sequence runs in one
 * transaction. GetCenterLink succeeds only when a single stored link covers the whole requested
 * span.
 */
using Zaldato.CommonLog;
using Zaldato.DB.Common;
using Zaldato.DB.Interfaces;
using Zaldato.DB.SQLiteDB;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.DataCommon;
using System;
using System.Linq;

namespace Zaldato.DB.Providers
{
    [ActionArr(
      ActionTypes.AddLinkMessage,
      ActionTypes.AddLinkManyMessage,
      ActionTypes.GetCenterMessageLib)]
    class MessageLinkProvider : IDBProvide
    {
        private enum MergeTypes
        {
            After = 0,
            Forward = 1
        }

        /// <summary>
        /// A link is a span of a chat whose messages are all stored; touching or overlapping links merge.
        /// </summary>
        public TaskResult Execute(ActionTypes actionTyp, ActionParamer parms)
        {
            switch (actionTyp)
            {
                case ActionTypes.AddLinkMessage:
                    // One message links the message before it (PreMessageTs) to its own time (TimeStamp0).
                    var msg = (MessageModel)parms.Target;
                    return AddLink(msg.ConvBuid, msg.PreMessageTs, parms.TimeStamp0);
                case ActionTypes.AddLinkManyMessage:
                    // Str0 is the chat key, and the span runs between the two timestamps in either
                    // order.
                    return AddLink(parms.Str0, parms.TimeStamp0, parms.TimeStamp1);
                case ActionTypes.GetCenterMessageLib:
                    return GetCenterLink(parms.Str0, parms.TimeStamp0, parms.TimeStamp1);
                default:
                    return new TaskResult { ResultType = TaskResultTypes.Fail };
            }
        }

        private TaskResult AddLink(string chaterKeyId, long begin, long end)
        {
            var dao = new SQLiteDAO<MessageLinkModel>();
            // Min and Max normalize the bounds, so a reversed pair such as 300 and 100 becomes 100
            // to 300.
            var link = new MessageLinkModel { ChaterKeyId = chaterKeyId, BeginTimeStamp = Math.Min(begin, end), EndTimeStamp = Math.Max(begin, end) };
            // The search, delete and insert commit together; an exception rolls all three back and
            // reaches DBMarket as Fail.
            SQLiteOperator.Instance.RunInTransaction(() =>
            {
                // Equal bounds count as a match, so touching spans merge. For example, a stored
                // 100–200 and a new 200–300 become one link 100–300.
                string condition = "ChaterKeyId = @p0 AND BeginTimeStamp <= @p1 AND EndTimeStamp >= @p2";
                var merged = dao.GetFilter(condition, chaterKeyId, link.EndTimeStamp, link.BeginTimeStamp);
                if (merged.Count > 0)
                {
                    link.BeginTimeStamp = Math.Min(link.BeginTimeStamp, merged.Min(l => l.BeginTimeStamp));
                    link.EndTimeStamp = Math.Max(link.EndTimeStamp, merged.Max(l => l.EndTimeStamp));
                    // The merged rows are removed so that the chat keeps only the single union
                    // link covering them.
                    SQLiteHelper.Delete(merged);
                }
                // The key is derived from the chat and the final begin, such as "c1_100", after
                // merging has widened the span.
                link.KeyID = chaterKeyId + "_" + link.BeginTimeStamp;
                return SQLiteHelper.Insert(new[] { link });
            });
            // The result succeeds with the merged link whatever count the insert returned.
            return new TaskResult { ResultType = TaskResultTypes.Success, Data = link };
        }

        /// <summary>
        /// Success with the link when one link holds the whole span from begin to end.
        /// </summary>
        private TaskResult GetCenterLink(string chaterKeyId, long begin, long end)
        {
            // The link must start at or before begin and end at or after end. For example, stored
            // 100–300 holds 150–250 but not 50–250. The bounds are used as given, without
            // reordering.
            var link = new SQLiteDAO<MessageLinkModel>()
                .GetFilter("ChaterKeyId = @p0 AND BeginTimeStamp <= @p1 AND EndTimeStamp >= @p2 LIMIT 1", chaterKeyId, begin, end).FirstOrDefault();
            if (link == null)
            {
                return new TaskResult { ResultType = TaskResultTypes.Fail, Info = "no link holds " + begin + "-" + end };
            }
            return new TaskResult { ResultType = TaskResultTypes.Success, Data = link };
        }
    }
}
