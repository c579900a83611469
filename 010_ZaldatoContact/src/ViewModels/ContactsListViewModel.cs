using System;
using Zaldato.Dispatcher;

using Zaldato.Contact.Views;
using Zaldato.CommonHelper.Collections;
using Zaldato.Dispatcher.Base;
using Zaldato.DataModel.Models;
using Zaldato.DataModel;
namespace Zaldato.Contact.ViewModels
{
    public enum ContactType
    {
        /// <summary>
        /// Numeric values are explicit so a stored or compared type keeps its meaning if members
        /// are reordered.
        /// </summary>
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
        /// Lazy with the default thread-safe mode builds one shared instance on first access, so
        /// every caller sees the same contact list.
        /// </summary>
        private static readonly Lazy<ContactsListViewModel> lazy = new Lazy<ContactsListViewModel>(() => new ContactsListViewModel());
        /// <summary>
        /// Items stay ordered by the collection's sort rule, so inserts need no manual re-sorting.
        /// </summary>
        private SortedObservableCollection<ItemsModel> contactItems;
        private ItemsModel selectedContactItem;
        #endregion
        private HeadModel currentSelectItem;
        private static object objlock = new object();
        #region properities

        /// <summary>
        /// 当前会话的HeadModel
        /// </summary>
        public HeadModel CurrentSelectItem
        {
            // The setter assigns without raising a change notification, so bindings on this
            // property are not refreshed.
            set
            {
                this.currentSelectItem = value;
            }
            get { return currentSelectItem; }
        }
        #endregion
    }
}
