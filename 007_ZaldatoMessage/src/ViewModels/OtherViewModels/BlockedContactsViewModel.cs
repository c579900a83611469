using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.Base;

namespace Zaldato.Message.ViewModels.OtherViewModels
{
    /// <summary>
    /// The blocked contacts page: the server's blocked list, and unblocking one of them.
    /// </summary>
    public class BlockedContactsViewModel : BaseViewModel
    {
        private static readonly Lazy<BlockedContactsViewModel> lazy = new Lazy<BlockedContactsViewModel>(() => new BlockedContactsViewModel());
        private readonly ObservableCollection<HeadModel> blockedContacts = new ObservableCollection<HeadModel>();

        public static BlockedContactsViewModel Instance { get { return lazy.Value; } }

        private BlockedContactsViewModel()
        {
        }

        public ObservableCollection<HeadModel> BlockedContacts
        {
            get { return blockedContacts; }
        }

        /// <summary>
        /// Asks the server for the blocked list.
        /// </summary>
        public void Load()
        {
            MessagePlugEntry.Instance.StartAction(ActionTypes.GetBlockedBuddies, new ActionParamer());
        }

        public void HandleGetGetBlockedContacts(TaskResult e)
        {
            var list = e.Data as List<HeadModel>;
            if (list == null)
            {
                return;
            }
            Utils.InvokeOnUI(() =>
            {
                blockedContacts.Clear();
                list.Where(v => v.IsBlocked).ToList().ForEach(blockedContacts.Add);
            });
        }

        /// <summary>
        /// A contact blocked or unblocked elsewhere joins or leaves the list.
        /// </summary>
        public void UpdateBlockedUser(UserModel user)
        {
            if (user == null)
            {
                return;
            }
            Utils.InvokeOnUI(() =>
            {
                var listed = blockedContacts.FirstOrDefault(v => v.KeyID == user.KeyID);
                if (user.IsBlocked && listed == null)
                {
                    blockedContacts.Add(user);
                }
                else if (!user.IsBlocked && listed != null)
                {
                    blockedContacts.Remove(listed);
                }
            });
        }

        /// <summary>
        /// Unblocks the contact; it leaves the list once the server has taken it.
        /// </summary>
        public void Unblock(HeadModel contact)
        {
            MessagePlugEntry.Instance.StartAction(ActionTypes.BlockContact, new ActionParamer
            {
                Str0 = contact.KeyID,
                BoolValue0 = false,
                onDispatcherAckCallback = () => Utils.InvokeOnUI(() => blockedContacts.Remove(contact))
            });
        }

        public override void Dispose()
        {
            Utils.InvokeOnUI(() => blockedContacts.Clear());
        }
    }
}
