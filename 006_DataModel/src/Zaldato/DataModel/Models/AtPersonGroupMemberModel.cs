/*
 * Holds a contact, a selection flag that raises IsSelected change notification on every set, and
 * an all-members flag with its text.
 */
namespace Zaldato.DataModel.Models
{
    public class AtPersonGroupMemberModel : BaseModel
    {
        private bool _isSelected;


        public HeadModel Contact { get; set; }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsAll { get; set; }

        public string AtAllContent { get; set; }
    }
}
