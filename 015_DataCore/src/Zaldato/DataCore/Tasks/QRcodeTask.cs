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
			return new List<ActionTypes> { ActionTypes.QRcodeRequestQRcode
			, ActionTypes.QRcodeInvalidateQRcode };
		}

		protected internal override object StartTask(ActionTypes actionType, ActionParamer para)
		{
			switch (actionType)
			{
				case ActionTypes.QRcodeRequestQRcode:
					return RequestQRcode(actionType, para);
				case ActionTypes.QRcodeInvalidateQRcode:
					return InvalidateQRcode(actionType, para);
				default:
					// Action types not registered above fall back to UndoInfo.
					return UndoInfo;
			}
		}

		/// <summary>
		/// Both requests forward para untouched, so callbacks set by the caller stay in place.
		/// </summary>
		private object InvalidateQRcode(ActionTypes actionType, ActionParamer para)
		{
			NetMarket.Instance.Work(NetActionTypes.QRcodeInvalidateQRcode, para);
			return null;
		}

		private object RequestQRcode(ActionTypes actionType, ActionParamer para)
		{
			NetMarket.Instance.Work(NetActionTypes.QRcodeRequestQRcode, para);
			return null;
		}
	}
}
