/*
 * Code-behind for a group call card that only loads its XAML content, with no further logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zaldato.Message.Controls.MessageTemplates
{
    /// <summary>
    /// ZaldatoGroupCallCardInline.xaml 的交互逻辑
    /// </summary>
    public partial class ZaldatoGroupCallCardInline : InlineBase
	{
		public ZaldatoGroupCallCardInline()
		{
			InitializeComponent();
		}
	}
}
