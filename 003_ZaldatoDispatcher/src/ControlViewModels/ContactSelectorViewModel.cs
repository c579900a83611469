using System;
using System.Collections.ObjectModel;
using Zaldato.DataModel.Models;
using Zaldato.Dispatcher.Base;

namespace Zaldato.Dispatcher.ControlViewModels
{
    /// <summary>
    /// The contacts chosen in the contact picker; one picker is shown at a time, so all share one
    /// instance, which is emptied when a picker unloads.
    /// </summary>
    public class ContactSelectorViewModel : BaseViewModel
    {
        private static readonly Lazy<ContactSelectorViewModel> lazy = new Lazy<ContactSelectorViewModel>(() => new ContactSelectorViewModel());

        public static ContactSelectorViewModel Instance => lazy.Value;

        public ObservableCollection<HeadModel> SelectedContacts { get; } = new ObservableCollection<HeadModel>();

        /// <summary>
        /// A contact is chosen once; choosing it again does nothing.
        /// </summary>
        public void SelectContact(HeadModel contact)
        {
            if (contact != null && !SelectedContacts.Contains(contact))
            {
                SelectedContacts.Add(contact);
            }
        }

        public void DeselectContact(HeadModel contact)
        {
            SelectedContacts.Remove(contact);
        }

        public void Clear()
        {
            SelectedContacts.Clear();
        }

        public override void Dispose()
        {
            Clear();
        }
    }
}
