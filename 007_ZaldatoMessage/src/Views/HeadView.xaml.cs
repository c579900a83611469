using System.Windows.Controls;

namespace Zaldato.Message.Views
{
    /// <summary>
    /// The chat list; its DataContext is ChatsListViewModel.
    /// </summary>
    public partial class HeadView : UserControl
    {
        public HeadView()
        {
            InitializeComponent();
        }
    }
}
