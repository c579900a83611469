/*
 * Forwards QR code request and invalidation actions to NetMarket under the matching network action
 * types and returns null. Any other action type returns UndoInfo.
 */
using System.Collections.Generic;
using Zaldato.DataModel.Enums;
using Zaldato.ChannelNetwork;
using Zaldato.DataModel.Structs;

namespace Zaldato.DataCore.Tasks
{
	internal sealed class QRcodeTask : BaseTask
	{
		public QRcodeTask()
		{
		}

		protected override List<ActionTypes> RegisterTaskType()
		{
			return new List<ActionTypes> { ActionTypes.RequestQRcode
			, ActionTypes.InvalidateQRcode };
		}

		protected internal override object StartTask(ActionTypes actionType, ActionParamer para)
		{
			switch (actionType)
			{
				case ActionTypes.RequestQRcode:
					return RequestQRcode(actionType, para);
				case ActionTypes.InvalidateQRcode:
					return InvalidateQRcode(actionType, para);
				default:
					return UndoInfo;
			}
		}

		private object InvalidateQRcode(ActionTypes actionType, ActionParamer para)
		{
			// Para is passed on as given, so the network layer sees any callbacks the caller set.
			// Nothing is computed or returned here.
			NetMarket.Instance.Work(NetActionTypes.InvalidateQRcode, para);
			return null;
		}

		private object RequestQRcode(ActionTypes actionType, ActionParamer para)
		{
			NetMarket.Instance.Work(NetActionTypes.RequestQRcode, para);
			return null;
		}
	}
}
