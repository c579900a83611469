using Zaldato.Dispatcher.Base;
using Zaldato.DataModel.Models;

namespace Zaldato.Contact.ViewModels
{
    /// <summary>
    /// view model for a contact list item
    /// </summary>
    public class ItemsModel : BaseViewModel
    {
        #region fields
        private HeadModel headModel;
        /// <summary>
        /// Decides whether this item is a normal contact, the file helper or the create-group
        /// entry.
        /// </summary>
        private ContactType itemType;
        private bool itemFlag;
        #endregion
    }
}
