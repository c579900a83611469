/*
 * Holds the contact list as one lazily built shared instance. Its sorted collection starts with
 * the create-group and file-helper entries and then holds one item per buddy. Each Handle method
 * moves its work to the UI thread and locks objlock before changing the collection, so syncs,
 * adds, removals and re-sorts do not interleave. AddItem and RemoveItem pair the name-change
 * subscription with the item's lifetime, and a name change puts the item back into its slot so
 * that it can be re-sorted. Setting SelectedContactItem opens the entry through the plug's
 * handles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Zaldato.Dispatcher;

using Zaldato.Contact.Views;
using Zaldato.CommonHelper.Collections;
using Zaldato.Dispatcher.Base;
using Zaldato.DataModel.Models;
using Zaldato.DataModel;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.CommonHelper;
namespace Zaldato.Contact.ViewModels
{
    /// <summary>
    /// The numeric values set the sort order, because ItemsModel.CompareTo puts higher values
    /// first.
    /// </summary>
    public enum ContactType
    {
        NormalContact = 0,
        FileHelper = 1,
        CreateGroup = 2
    }
    /// <summary>
    /// view model for contact list element
    /// </summary>
    public class ContactsListViewModel : BaseViewModel
    {
        #region fields
        bool hasReprot = false;
        /// <summary>
        /// Lazy builds the single instance on the first read of Instance, and its default mode runs
        /// the factory only once across threads.
        /// </summary>
        private static readonly Lazy<ContactsListViewModel> lazy = new Lazy<ContactsListViewModel>(() => new ContactsListViewModel());
        private SortedObservableCollection<ItemsModel> contactItems;
        private ItemsModel selectedContactItem;
        #endregion
        private HeadModel currentSelectItem;
        /// <summary>
        /// Static lock shared by the sync, add, remove and re-sort paths.
        /// </summary>
        private static object objlock = new object();
        #region properities

        public static ContactsListViewModel Instance { get { return lazy.Value; } }

        /// <summary>
        /// The create-group and file-helper entries, then the buddies.
        /// </summary>
        public SortedObservableCollection<ItemsModel> ContactItems
        {
            get { return contactItems; }
        }

        /// <summary>
        /// Selecting an entry opens it.
        /// </summary>
        public ItemsModel SelectedContactItem
        {
            get { return selectedContactItem; }
            set
            {
                selectedContactItem = value;
                OnPropertyChanged(p => SelectedContactItem);
                // Runs on every set after the change notification; setting null opens nothing.
                OpenItem(value);
            }
        }

        /// <summary>
        /// 当前会话的HeadModel
        /// </summary>
        public HeadModel CurrentSelectItem
        {
            set
            {
                this.currentSelectItem = value;
            }
            get { return currentSelectItem; }
        }
        #endregion

        private ContactsListViewModel()
        {
            contactItems = new SortedObservableCollection<ItemsModel>();
            // The create-group entry has no head model, because its Name comes from resources and
            // not from a contact.
            contactItems.Add(new ItemsModel(null, ContactType.CreateGroup));
            contactItems.Add(new ItemsModel(new FileHelperModel { KeyID = FileHelperModel.FileHelperKeyId }, ContactType.FileHelper));
        }

        /// <summary>
        /// A full buddy list replaces the contacts; a sync without one (primitives only) leaves them.
        /// </summary>
        public void HandleSyncBuddyList(List<HeadModel> buddies)
        {
            if (buddies == null)
            {
                return;
            }
            Utils.InvokeOnUI(() =>
            {
                lock (objlock)
                {
                    // Only buddy entries missing from the new list are removed, and the fixed
                    // entries are kept. ToList copies the matches first so the collection is not
                    // changed while it is being enumerated.
                    contactItems.Where(v => v.ItemType == ContactType.NormalContact && !buddies.Contains(v.HeadModel)).ToList().ForEach(RemoveItem);
                    // AddItem skips hidden and already present contacts. With A and B shown and a
                    // sync of B and C, A is removed, B is skipped and C is added.
                    buddies.ForEach(AddItem);
                }
            });
        }

        public void HandleBuddyAdded(HeadModel contact)
        {
            Utils.InvokeOnUI(() =>
            {
                lock (objlock)
                {
                    AddItem(contact);
                }
            });
        }

        public void HandleBuddyRemoved(HeadModel contact)
        {
            Utils.InvokeOnUI(() =>
            {
                lock (objlock)
                {
                    contactItems.Where(v => v.ItemType == ContactType.NormalContact && v.HeadModel == contact).ToList().ForEach(RemoveItem);
                }
            });
        }

        private void AddItem(HeadModel contact)
        {
            // Duplicates are detected with == on the head model, so a second add of the same
            // contact does nothing.
            if (contact.HideInContactsList || contactItems.Any(v => v.HeadModel == contact))
            {
                return;
            }
            ItemsModel item = new ItemsModel(contact, ContactType.NormalContact);
            item.PropertyChanged += Item_PropertyChanged;
            contactItems.Add(item);
        }

        private void RemoveItem(ItemsModel item)
        {
            // The item is unsubscribed and disposed before removal so it no longer listens to its
            // head model.
            item.PropertyChanged -= Item_PropertyChanged;
            item.Dispose();
            contactItems.Remove(item);
        }

        /// <summary>
        /// A new name (remark or alias) moves the contact to its sorted place.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Name")
            {
                return;
            }
            Utils.InvokeOnUI(() =>
            {
                lock (objlock)
                {
                    // An index of -1 means the item was already removed, so nothing is reinserted.
                    int index = contactItems.IndexOf((ItemsModel)sender);
                    if (index >= 0)
                    {
                        // The same item is set back into its own slot so the sorted collection can
                        // place it by its new name.
                        contactItems[index] = (ItemsModel)sender;
                    }
                }
            });
        }

        /// <summary>
        /// A buddy shows its profile, the file helper and groups their chat, the create-group
        /// entry its page.
        /// </summary>
        private void OpenItem(ItemsModel item)
        {
            if (item == null)
            {
                return;
            }
            if (item.ItemType == ContactType.CreateGroup)
            {
                // The content type travels as an int in Int0.
                ContactPlugEntry.Main.StartHandle(HandleTypes.NavigateTo, new HandleParamer { Int0 = (int)ContentType.CreateGroup });
                return;
            }
            // The create-group entry returns before this line, so it leaves the previous selection
            // in place.
            CurrentSelectItem = item.HeadModel;
            if (item.HeadModel is UserModel)
            {
                ContactPlugEntry.Main.StartHandle(HandleTypes.NavigateTo, new HandleParamer { Int0 = (int)ContentType.Profile, Str0 = item.HeadModel.KeyID });
            }
            else
            {
                // The file helper and any non-user entries open their chat by KeyID instead of
                // showing a profile.
                ContactPlugEntry.Main.StartHandle(HandleTypes.OpenChatById, new HandleParamer { Str0 = item.HeadModel.KeyID, BoolValue0 = true });
            }
        }
    }
}
