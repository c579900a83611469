/*
 * Handles the single action GetClientSettingConfigs by passing the caller's parameter object
 * unchanged to the network layer under the network action of the same name. The handled path
 * returns null, so any result has to come back through callbacks carried on para.
 */
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using System.Collections.Generic;

namespace Zaldato.DataCore.Tasks
{
    internal sealed class ForCommonConfigTask : BaseTask
    {
        public ForCommonConfigTask()
        {
        }

        protected override List<ActionTypes> RegisterTaskType()
        {
            return new List<ActionTypes>()
            {
                ActionTypes.GetClientSettingConfigs
            };
        }

        protected internal override object StartTask(ActionTypes actionType, ActionParamer para)
        {
            if (actionType == ActionTypes.GetClientSettingConfigs)
            {
                return GetClientSettingConfigs(para);
            }

            // Any action type other than GetClientSettingConfigs gets UndoInfo back.
            return UndoInfo;
        }

        private object GetClientSettingConfigs(ActionParamer para)
        {
            ChannelNetwork.NetMarket.Instance.Work(Zaldato.DataModel.Enums.NetActionTypes.GetClientSettingConfigs, para);

            return null;
        }

    }
}
