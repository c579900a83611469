/*
 * Supplies the row and grouping types for a contact-picking popup. ExtraHeadModel wraps a
 * HeadModel with per-row UI state: selection, enabled state, forward-message mode and group
 * membership. MemberGroupDescription reads IsGroupMembers to split rows under two localized
 * headers. ContactSelectorPopupViewModel holds search text and text-box focus with change
 * notification, and declares the mode enum the popup uses to choose its contact filter.
 */
using Zaldato.Dispatcher.Base;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.Language.Properties;
using Zaldato.DataCommon;

namespace Zaldato.Dispatcher.Controls
{
    public class MemberGroupDescription : System.ComponentModel.GroupDescription
    {
        /// <summary>
        /// Only two group names are possible: rows with IsGroupMembers true go under the
        /// group-members header, and every other row goes under the all-contacts header.
        /// </summary>
        public override object GroupNameFromItem(object item, int level, System.Globalization.CultureInfo culture)
        {
            if ((item as ExtraHeadModel).IsGroupMembers)
            {
                return Resources.AvCall_Serach_GroupMembers;
            }
            else
            {
                return Resources.AvCall_Serach_AllContacts;
            }
        }
    }

    /// <summary>
    /// Each row's IsSelected change is what the popup listens to in order to keep its
    /// selected-contacts list in step.
    /// </summary>
    public  class ExtraHeadModel : System.ComponentModel.INotifyPropertyChanged
    {
        public HeadModel Model { get; set; }

        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // An unchanged value returns without notifying, so listeners that add or remove
                // the row on each notification never see the same state twice in a row.
                if (isSelected == value)
                {
                    return;
                }

                this.isSelected = value;
                OnPropertyChanged();
            }
        }

        private bool enable;
        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                // Unlike IsSelected, this setter notifies even when the value is unchanged.
                this.enable = value;
                OnPropertyChanged();
            }
        }

        private bool isForwardMessage;
        public bool IsForwardMessage
        {
            get
            {
                return isForwardMessage;
            }
            set
            {
                if (isForwardMessage == value)
                {
                    return;
                }

                this.isForwardMessage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This is a plain auto-property that raises no notification, so a sorted or grouped view
        /// does not move a row when it changes after the row was added.
        /// </summary>
        public bool IsGroupMembers { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
}

namespace Zaldato.Dispatcher.Controls
{
    public class ContactSelectorPopupViewModel : BaseViewModel
    {
        private GroupModel groupInfo;
        private System.Windows.Threading.DispatcherTimer searchTimer;
        private string searchText;
        private bool focusInTextBox;

        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                if (searchText != value)
                {
                    searchText = value;
                    OnPropertyChanged(nameof(SearchText));
                }
            }
        }

        public bool FocusInTextBox
        {
            get => focusInTextBox; set
            {
                if (focusInTextBox != value)
                {
                    focusInTextBox = value;
                    OnPropertyChanged(nameof(FocusInTextBox));
                }
            }
        }


        /// <summary>
        /// The popup's UpdateDatas switches on this value: AVCall drops group contacts, and
        /// ForwardMessage keeps them.
        /// </summary>
        public enum ContactsDataModeEnum
        {
            AVCall,//直接拨打
            ForwardMessage,//转发消息
        }
    }
}
