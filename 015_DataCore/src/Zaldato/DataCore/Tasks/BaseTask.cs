/*
 * Base for the tasks that Market finds by reflection. Each subclass names the action types it
 * answers by overriding RegisterTaskType, which fills ActionGroup once, and handles those types in
 * StartTask.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading.Tasks;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataCore.Tasks
{
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public abstract class BaseTask
    {
        protected const string UndoInfo = "This task has not been implemented!";
        protected internal List<ActionTypes> ActionGroup { get; private set; }

        public BaseTask()
        {
            // A virtual call from the constructor, so an override runs before the subclass's own
            // constructor body and must not rely on its fields.
            ActionGroup = RegisterTaskType();
        }

        protected virtual List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes>();
        }

        protected internal virtual object StartTask(ActionTypes actionType, ActionParamer para)
        {
            return null;
        }

        protected internal virtual void ReceiveIMCallBack(ActionTypes cbType, JObject data)
        {
        }

        /// <summary>
        /// Returns at once; the caller cannot await completion or catch exceptions thrown by
        /// action.
        /// </summary>
        protected async void Async(System.Action action)
        {
            await Task.Run(() => action());
        }
    }
}
