/*
 * A debug window whose event handlers write straight into the UserProfileMessage passed to its
 * constructor. Radio buttons set the card type or the VIP flag, and two buttons copy text boxes
 * into the name and the signature. With the parameterless constructor, msg stays null and every
 * handler does nothing.
 */
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models.Messages;
using System.Windows;
using System.Windows.Controls;

namespace Zaldato.Dispatcher.DebugTools
{
    /// <summary>
    /// UserProfileDebugToolWin.xaml 的交互逻辑
    /// </summary>
    public partial class UserProfileDebugToolWin : Window
    {
        UserProfileMessage msg = null;
        public UserProfileDebugToolWin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent runs before the message is stored. Any Checked event raised while
        /// the XAML loads therefore finds msg null and is ignored.
        /// </summary>
        public UserProfileDebugToolWin(UserProfileMessage message)
        {
            InitializeComponent();
            msg = message;
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (msg != null)
            {
                msg.CardType = UserProfileCardType.Application;
            }
        }

        private void RadioButton_Checked_1(object sender, RoutedEventArgs e)
        {
            if (msg != null)
            {
                msg.CardType = UserProfileCardType.Audio;
            }
        }

        private void RadioButton_Checked_2(object sender, RoutedEventArgs e)
        {
            if (msg != null)
            {
                msg.CardType = UserProfileCardType.Image;
            }
        }

        private void RadioButton_Checked_3(object sender, RoutedEventArgs e)
        {
            if (msg != null)
            {
                msg.CardType = UserProfileCardType.Video;
            }
        }

        private void RadioButton_Checked_4(object sender, RoutedEventArgs e)
        {
            if (msg != null)
            {
                msg.IsVip = true;
            }
        }

        private void RadioButton_Checked_5(object sender, RoutedEventArgs e)
        {
            if (msg != null)
            {
                msg.IsVip = true;
            }
        }

        private void bt_name_Click(object sender, RoutedEventArgs e)
        {
            if (msg != null)
            {
                // The text box is copied only when the button is clicked, not as the user types.
                msg.Name = tb_name.Text;
            }
        }

        private void bt_Signature_Click(object sender, RoutedEventArgs e)
        {
            if (msg != null)
            {
                msg.Signature = tb_Signature.Text;
                // HasSignature follows the text box: empty text clears it and any text sets it.
                msg.HasSignature = !string.IsNullOrEmpty(tb_Signature.Text);
            }
        }
    }
}
