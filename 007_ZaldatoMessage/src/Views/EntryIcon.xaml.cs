using System.Windows.Controls;

namespace Zaldato.Message.Views
{
    /// <summary>
    /// The chats plug's entry in the main window.
    /// </summary>
    public partial class EntryIcon : UserControl
    {
        public EntryIcon()
        {
            InitializeComponent();
        }
    }
}
