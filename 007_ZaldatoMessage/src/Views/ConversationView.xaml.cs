using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Zaldato.DataModel.Models.Messages;
using Zaldato.Message.ViewModels.ChildViewModels;
using Zaldato.Message.ViewModels.OtherViewModels;

namespace Zaldato.Message.Views
{
    /// <summary>
    /// One chat: its messages, the text box and the sticker picker; its DataContext is the chat's
    /// ConversationViewModel.
    /// </summary>
    public partial class ConversationView : UserControl
    {
        public ConversationView()
        {
            InitializeComponent();
            stickersPanel.DataContext = StickersPickerViewModel.Instance;
            if (StickersPickerViewModel.Instance.Packs.Count == 0)
            {
                StickersPickerViewModel.Instance.LoadPacks();
            }
        }

        private ConversationViewModel Conversation => DataContext as ConversationViewModel;

        private void Send_Click(object sender, RoutedEventArgs e)
        {
            Conversation?.SendText(inputBox.Text);
            inputBox.Clear();
        }

        private void File_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == true)
            {
                Conversation?.SendFile(dialog.FileName);
            }
        }

        private void InputBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (inputBox.Text.Length > 0)
            {
                Conversation?.SendTyping(inputBox.Text);
            }
        }

        private void Sticker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((ListBox)sender).SelectedItem is Sticker sticker)
            {
                StickersPickerViewModel.Instance.Send(sticker);
                ((ListBox)sender).SelectedItem = null;
            }
        }
    }
}
