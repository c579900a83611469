/*
 * Answers two action types with SQLite filter queries over emoji keyword records and returns the
 * list wrapped in a success result. Execute switches on the action type, and each query method
 * builds a condition string from parms.Str0 before a new SQLiteDAO runs it. Any other action type
 * yields a Fail result that carries no data.
 */
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.DB.Common;
using System;

namespace Zaldato.DB.Providers
{
    /// <summary>
    /// Đây là Kiểu dữ liệu Đánh dấu các Kiểu Action Thuộc về Loại Provider này
    /// </summary>
    [ActionArr(ActionTypes.GetEmojiList, ActionTypes.SearchEmojiListByKeyword)]
    public class CommonProvider : Zaldato.DB.Interfaces.IDBProvide
    {
        #region Method definitions

        TaskResult Interfaces.IDBProvide.Execute(ActionTypes actionTyp, ActionParamer parms)
        {
            switch (actionTyp)
            {
                case ActionTypes.GetEmojiList:
                    return GetEmojis(parms);
                case ActionTypes.SearchEmojiListByKeyword:
                    return SearchEmojis(parms);
                default:
                    return new TaskResult()
                    {
                        ResultType = TaskResultTypes.Fail
                    };
            }
        }

        private TaskResult SearchEmojis(ActionParamer parms)
        {

            // Matches Str0 anywhere inside KeyWord. Doubling single quotes keeps an input such as
            // it's inside the literal as it''s. A null Str0 concatenates as nothing, giving '%%',
            // which matches every non-null KeyWord.
            var condition = "KeyWord like '%" + parms.Str0?.Replace("'", "''") + "%' ";


            var DAO = new SQLiteDB.SQLiteDAO<Zaldato.DataModel.Models.EmojiKeyWordModel>();

            var modelList = DAO.GetFilter(condition);

            return new TaskResult()
            {
                Data = modelList,
                ResultType = TaskResultTypes.Success
            };
        }

        private TaskResult GetEmojis(ActionParamer parms)
        {

            // Exact equality on Language rather than LIKE, so no wildcards are added around Str0.
            var condition = " Language = '" + parms.Str0?.Replace("'", "''") +  "' ";


            var DAO = new SQLiteDB.SQLiteDAO<Zaldato.DataModel.Models.EmojiKeyWordModel>();

            var modelList = DAO.GetFilter(condition);

            return new TaskResult()
            {
                Data = modelList,
                ResultType = TaskResultTypes.Success
            };
        }

        #endregion
    }
}
