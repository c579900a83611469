using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Message.ViewModels;

namespace Zaldato.Message.Views
{
    /// <summary>
    /// Makes a group of the buddies chosen, with the name given, and opens its chat.
    /// </summary>
    public partial class CreateGroupView : UserControl
    {
        public CreateGroupView()
        {
            InitializeComponent();
            buddiesList.ItemsSource = (MessagePlugEntry.Instance.StartAction(ActionTypes.GetAllBuddies, new ActionParamer()) as List<HeadModel>)
                ?.OfType<UserModel>().ToList();
        }

        private void Create_Click(object sender, RoutedEventArgs e)
        {
            var members = buddiesList.SelectedItems.OfType<UserModel>().Select(v => v.KeyID).ToList();
            if (members.Count == 0 || string.IsNullOrWhiteSpace(nameBox.Text))
            {
                return;
            }
            MessagePlugEntry.Instance.StartAction(ActionTypes.CreateGroup, new ActionParamer
            {
                Str0 = nameBox.Text,
                Models = members,
                ActionByString = gid => Utils.InvokeOnUI(() => ChatsListViewModel.Instance.HandleOpenChatById(gid + ";", true))
            });
        }
    }
}
