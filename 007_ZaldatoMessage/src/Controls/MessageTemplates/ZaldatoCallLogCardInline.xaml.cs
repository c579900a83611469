/*
 * When the control is loaded, reads its data context as a call log message and, if a
 * per-conversation check passes, queues a card-show report describing the call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Zaldato.ZalteLio;
using Zaldato.ZalteLio.Modules;
using Zaldato.DataCommon;
using Zaldato.DataModel.Models.Messages;
using Zaldato.Message.Helper;
using static Zaldato.ZalteLio.Modules.AvCallModuleBase;

namespace Zaldato.Message.Controls.MessageTemplates
{
    /// <summary>
    /// ZaldatoCallLogCardInline.xaml 的交互逻辑
    /// </summary>
    public partial class ZaldatoCallLogCardInline : InlineBase
	{
		public ZaldatoCallLogCardInline()
		{
			this.InitializeComponent();
			// Reporting hangs off Loaded, which WPF can raise again on each reload into the visual
			// tree, so one card may report more than once.
			this.Loaded += (s, e) => {
				LogShow();
			};
		}			

		private void LogShow()
		{
			var data = this.DataContext as CallLogMessage;
			// A non-CallLogMessage context yields null and skips reporting; otherwise ZaldatoType
			// is "1" only for Outing, and ZaldatoFrom is "1" for sent messages.
			if (data != null && MessageHelper.NeedLogCallCardShow(data.ConvId))
			{
				//report
				ZalteLioManager.Instance.ReadyReport(new AudioVideoCallLogCardModule
				{
					Action = AvCallModuleBase.ActionEnum.CardShow,
					ZaldatoUid = ZALDATO.Instance.User.Uid,
					ZaldatoType = data.EndType == CallLogEndType.Outing ? "1" : "0",
					ZaldatoFrom = data.IsSender ? "1" : "0",
					CallType = data.IsAudio ? ChatTypeEnum.Audio : ChatTypeEnum.Video,
					CardType = data.GetLogCardType(),
					ConvId = data.ConvId
				}, false);
			}
		}
	}
}
