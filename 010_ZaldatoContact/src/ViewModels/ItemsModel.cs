/*
 * Wraps one list entry, either a buddy or one of the fixed entries, and orders entries for the
 * sorted collection. It subscribes to its head model's changes on construction and releases them
 * in Dispose. A change to AliasByRemark is re-raised as a Name change, which the list view model
 * uses to re-sort.
 */
using System;
using System.ComponentModel;
using Zaldato.Dispatcher.Base;
using Zaldato.DataModel.Models;
using Zaldato.Language.Properties;

namespace Zaldato.Contact.ViewModels
{
    /// <summary>
    /// view model for a contact list item
    /// </summary>
    public class ItemsModel : BaseViewModel, IComparable<ItemsModel>
    {
        #region fields
        private HeadModel headModel;
        private ContactType itemType;
        private bool itemFlag;
        #endregion

        public ItemsModel(HeadModel headModel, ContactType itemType)
        {
            this.headModel = headModel;
            this.itemType = itemType;
            if (headModel != null)
            {
                headModel.PropertyChanged += HeadModel_PropertyChanged;
            }
        }

        public HeadModel HeadModel
        {
            get { return headModel; }
        }

        public ContactType ItemType
        {
            get { return itemType; }
        }

        /// <summary>
        /// The shown name: a contact's remark or alias, the fixed entries' own names.
        /// </summary>
        public string Name
        {
            get
            {
                switch (itemType)
                {
                    case ContactType.FileHelper:
                        return Resources.FileHelper;
                    case ContactType.CreateGroup:
                        return Resources.CreateGroup;
                    default:
                        // Buddy entries always carry a head model, because the list builds them
                        // from a contact.
                        return headModel.AliasByRemark;
                }
            }
        }

        /// <summary>
        /// The create-group entry first, then the file helper, then the contacts by name.
        /// </summary>
        public int CompareTo(ItemsModel other)
        {
            // Compares other with this, which reverses the order so higher types come first. For
            // this FileHelper (1) and other CreateGroup (2), the result is 1, so the file helper
            // sorts after create-group. Entries of the same type fall back to comparing names with
            // case ignored.
            int result = other.itemType.CompareTo(itemType);
            return result != 0 ? result : string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        private void HeadModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the alias or remark alters the shown name.
            if (e.PropertyName == nameof(HeadModel.AliasByRemark))
            {
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// The handler is detached so the head model no longer holds a reference to this item after
        /// removal.
        /// </summary>
        public override void Dispose()
        {
            if (headModel != null)
            {
                headModel.PropertyChanged -= HeadModel_PropertyChanged;
            }
        }
    }
}
