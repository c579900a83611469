/*
 * Maps four model-level action types onto DBMarket operations (add, delete, update and
 * add-or-replace), passing the caller's parameter object straight through. Each handled path
 * returns null, and unhandled types return UndoInfo. The constructor records the newest instance
 * in a static field, so other code can reach the handlers through Instance and call them directly.
 */
using Zaldato.AppCenter;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using System;
using System.Collections.Generic;
using System.IO;

namespace Zaldato.DataCore.Tasks
{
    internal sealed class ForDBTask : BaseTask
    {
        /// <summary>
        /// Holds the most recently constructed instance. It stays null until a constructor has run,
        /// and each new construction replaces it.
        /// </summary>
        private static ForDBTask _instance;
        internal static ForDBTask Instance
        {
            get
            {
                return _instance;
            }
        }

        public ForDBTask()
        {
            _instance = this;
        }

        protected override List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes>()
            {
                ActionTypes.DBAddByModel,
                ActionTypes.DBDeleteByModel,
                ActionTypes.DBUpdateByModel,
                ActionTypes.DBAddOrReplaceModel
            };
        }

        protected internal override object StartTask(ActionTypes actionType, ActionParamer para)
        {
            switch (actionType)
            {
                case ActionTypes.DBAddByModel:
                    return DBAddByModel(para);
                case ActionTypes.DBDeleteByModel:
                    return DBDeleteByModel(para);
                case ActionTypes.DBUpdateByModel:
                    return DBUpdateByModel(para);
                case ActionTypes.DBAddOrReplaceModel:
                    return DBAddOrReplace(para);
                default:
                    break;
            }

            return UndoInfo;
        }

        /// <summary>
        /// Exceptions from the add-or-replace call are caught here. A report goes to the tracking
        /// service only when Zaldato.DB.dll is absent from the application start-up folder; any
        /// other failure is dropped and the method still returns null.
        /// </summary>
        internal object DBAddOrReplace(ActionParamer para)
        {
            try
            { 
                DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.AddOrReplace, para);
            }
            catch (Exception)
            {
                if (!File.Exists(Path.Combine(Utils.GetAppStartUpPath(), "Zaldato.DB.dll")))
                {
                    BasicServiceBase<AppCenterHelper>.Instance.TrackError(new Exception("DB error:can not find Zaldato.DB.dll"), null);
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike DBAddOrReplace, this method and DBDeleteByModel do not catch, so any exception
        /// from DBMarket reaches the caller.
        /// </summary>
        internal object DBAddByModel(ActionParamer para)
        {
            DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Add, para);

            return null;
        }

        internal object DBDeleteByModel(ActionParamer para)
        {
            DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Delete, para);

            return null;
        }

        internal object DBUpdateByModel(ActionParamer para)
        {
            // BoolValue0 chooses how the update runs. When it is true, the update is handed to the
            // base class's Async helper instead of running inline. When it is false, the update
            // runs on the calling thread before null is returned.
            if (para.BoolValue0)
            {
                Async(delegate
                {
                    DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Update, para);
                });
            }
            else
            {
                DBMarket.Instance.Execute(Zaldato.DB.Common.DBActionTypes.Update, para);
            }
            return null;
        }

    }
}
