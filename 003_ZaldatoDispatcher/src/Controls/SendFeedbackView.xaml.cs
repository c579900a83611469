/*
 * WPF user control whose code-behind only loads the layout defined in its XAML.
 */
namespace Zaldato.Dispatcher.Controls {
    using System.Windows.Controls;

    /// <summary>
    /// SendFeedbackView
    /// </summary>
    public partial class SendFeedbackView : UserControl {

        public SendFeedbackView() {
            // Generated from the XAML; without this call the control has no content.
            InitializeComponent();
        }
    }
}
