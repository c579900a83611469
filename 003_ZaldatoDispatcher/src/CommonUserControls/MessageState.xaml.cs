/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// MessageState.xaml 的交互逻辑
    /// </summary>
    public partial class MessageState : UserControl
    {
        public MessageState()
        {
            InitializeComponent();
        }
    }
}
