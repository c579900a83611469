using System.Windows;
using System.Windows.Controls;
using Zaldato.DataModel.Models;
using Zaldato.Message.ViewModels.OtherViewModels;

namespace Zaldato.Message.Views.OtherViews
{
    /// <summary>
    /// The blocked contacts; its DataContext is BlockedContactsViewModel.
    /// </summary>
    public partial class BlockedContactsView : UserControl
    {
        public BlockedContactsView()
        {
            InitializeComponent();
        }

        private void Unblock_Click(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is HeadModel contact)
            {
                BlockedContactsViewModel.Instance.Unblock(contact);
            }
        }
    }
}
