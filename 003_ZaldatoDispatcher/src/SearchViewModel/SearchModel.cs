/*
 * Search result entry that pairs a HeadModel contact with its SearchType, using value equality so
 * two entries for the same contact and type compare equal.
 */
using Zaldato.DataModel.Models;
using Zaldato.Dispatcher.Base;
using System;
using System.Linq.Expressions;

namespace Zaldato.Dispatcher.SearchViewModel
{
    public class SearchModel: BaseViewModel
    {

        public SearchModel()
        {
        }

        public SearchModel(HeadModel model)
        {
            Contact = model;
        }

        public HeadModel Contact { get; set; }

        private SearchType itemType;
        public SearchType ItemType
        {
            get
            {
                return itemType;
            }
            set
            {
                itemType = value;
                // Notifies on every assignment, even when the same type is set again.
                OnPropertyChanged(o => this.ItemType);
            }
        }

        public override bool Equals(object obj)
        {
            // Equal only when both ItemType and Contact.KeyID match. For example, two Contact
            // entries with the same KeyID are equal, but a FileHelper entry and a Contact entry
            // with that KeyID are not. An entry with no Contact equals nothing, itself included.
            if (obj is SearchModel other)
            {
                if (this.ItemType != other.ItemType)
                {
                    return false;
                }
                else if (this.Contact == null || other.Contact == null)
                {
                    return false;
                }
                else
                {
                    return this.Contact.KeyID.Equals(other.Contact.KeyID);
                }
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            if (Contact == null)
            {
                // Without a contact, the hash falls back to the item type.
                return ItemType.GetHashCode();
            }
            else
            {
                return Contact.GetHashCode();
            }
        }
    }
}
