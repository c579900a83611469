/*
 * Connects the contact list to the dispatcher. The constructor stores the instance as the shared
 * Main and sets its slot index, icon and localized name. InitializeView binds the head view to the
 * single list view model. OnAction turns dispatcher results into list changes: a successful
 * sign-on starts a buddy-list sync, and the sync result and added or removed buddies go to that
 * view model with Data cast to the type each handler expects. The view model starts its navigation
 * handles through Main, so a plug must exist before any entry is opened.
 */
using Zaldato.Dispatcher;
using System.Windows;
using Zaldato.Contact.Views;
using Zaldato.Contact.ViewModels;
using Zaldato.Dispatcher.Base;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using System.Collections.Generic;

namespace Zaldato.Contact
{
    /// <summary>
    /// 联系人插件入口
    /// </summary>
    public class ContactPlugEntry : BasePlug
    {
        #region 实例
        private static ContactPlugEntry main;
        #endregion 

        /// <summary>
        /// The plug the contact list view model starts its handles through.
        /// </summary>
        internal static ContactPlugEntry Main { get { return main; } }

        public ContactPlugEntry()
        {
            // Each new instance overwrites main, so the last plug built is the one the view model
            // calls back through.
            main = this;
            Index = 1;
            EntryIcon = new EntryIcon();
            DisplayName = Zaldato.Language.Properties.Resources.Contacts;
        }

        protected override void InitializeView()
        {
            HeadView = new HeadView() { DataContext = ContactsListViewModel.Instance };
        }

        public override void OnAction(ActionTypes actionType, TaskResult e)
        {
            switch (actionType)
            {
                case ActionTypes.SignedOn:
                    // The buddy list is fetched once the account is signed on.
                    if (e.ResultType == TaskResultTypes.Success)
                    {
                        StartAction(ActionTypes.SyncBuddyList, new ActionParamer { BoolValue0 = true });
                    }
                    break;
                case ActionTypes.SyncBuddyList:
                    // If Data is not a list, the cast gives null and the view model returns
                    // without touching the contacts.
                    ContactsListViewModel.Instance.HandleSyncBuddyList(e.Data as List<HeadModel>);
                    break;
                case ActionTypes.BuddyAdded:
                    ContactsListViewModel.Instance.HandleBuddyAdded(e.Data as HeadModel);
                    break;
                case ActionTypes.BuddyRemove:
                // Both action types take the same removal path.
                case ActionTypes.BuddyDeleted:
                    ContactsListViewModel.Instance.HandleBuddyRemoved(e.Data as HeadModel);
                    break;
            }
        }

        public override void OnHandle(HandleTypes handleType, HandleParamer data)
        {
        }

        public override void Dispose()
        {
        }
    }
}
