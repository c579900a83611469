using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Zaldato.CommonHelper;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.CommonUserControls;
using Zaldato.Dispatcher.Controls;
using Zaldato.Dispatcher.Helpers;
using Zaldato.Dispatcher.Loader;
using Zaldato.Dispatcher.Windows;
using Zaldato.Message.ViewModels.ChildViewModels;
using Zaldato.Message.ViewModels.OtherViewModels;
using Zaldato.ZalteLio.Modules;

namespace Zaldato.Message.Views
{
    /// <summary>
    /// One chat: its messages, the text box and the sticker picker; its DataContext is the chat's
    /// ConversationViewModel.
    /// </summary>
    public partial class ConversationView : UserControl
    {
        /// <summary>
        /// The list shows its newest message: true until the user scrolls up from it.
        /// </summary>
        private bool atNewest = true;

        public ConversationView()
        {
            InitializeComponent();
            ((INotifyCollectionChanged)messagesList.Items).CollectionChanged += Messages_CollectionChanged;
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

        /// <summary>
        /// The file goes only once the user confirms it for this chat.
        /// </summary>
        private void File_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == true && Conversation != null)
            {
                var file = new FileInfo(dialog.FileName);
                var confirm = new SendConfirmDialog.SendConfirmDialogViewModel
                {
                    FileName = file.Name,
                    FileSize = $"{file.Length / 1048576.0:0.##} MB",
                    Contact = Conversation.Chater.ChatTarget
                };
                if (SendConfirmDialog.CreateShowDialog(Window.GetWindow(this), confirm) == true)
                {
                    Conversation.SendFile(dialog.FileName);
                }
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

        private void EmojiSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            StickersPickerViewModel.Instance.Search(((TextBox)sender).Text);
        }

        #region calls
        private void AudioCall_Click(object sender, RoutedEventArgs e)
        {
            StartCall(HandleTypes.StartAudioCall);
        }

        private void VideoCall_Click(object sender, RoutedEventArgs e)
        {
            StartCall(HandleTypes.StartVideoCall);
        }

        private void JoinGroupCall_Click(object sender, RoutedEventArgs e)
        {
            StartCall(HandleTypes.JoinGroupCall);
        }

        private void StartCall(HandleTypes type)
        {
            MessagePlugEntry.Instance.StartHandle(type, new HandleParamer { Str0 = Conversation?.KeyId, Int0 = (int)AvCallModuleBase.CallFromEnum.Chat });
        }
        #endregion

        #region messages
        /// <summary>
        /// The selected message is the one a jump went to; it is brought into view.
        /// </summary>
        private void Messages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (messagesList.SelectedItem != null)
            {
                messagesList.ScrollIntoView(messagesList.SelectedItem);
            }
        }

        /// <summary>
        /// A chat opens at its newest message, and one that comes at the end is shown. History
        /// put in at the top, while the user reads above the newest, leaves the view where it is.
        /// </summary>
        private void Messages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int last = messagesList.Items.Count - 1;
            if (last >= 0 && (atNewest || e.NewStartingIndex == last))
            {
                messagesList.ScrollIntoView(messagesList.Items[last]);
            }
        }

        /// <summary>
        /// Scrolled up to the top: the page before the oldest message, while there is one.
        /// </summary>
        private void Messages_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            atNewest = e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight;
            if (e.VerticalChange < 0 && e.VerticalOffset == 0 && Conversation?.HasMore == true)
            {
                Conversation.LoadHistory();
            }
        }

        private void Photo_Click(object sender, MouseButtonEventArgs e)
        {
            var photo = (PhotoMessage)((FrameworkElement)sender).DataContext;
            PhotoViewerWindow.View(photo.PhotoUrl, 0, photo.Width, photo.Height);
        }

        /// <summary>
        /// Loads the video (its progress on the thumbnail) and plays the local file. The video is
        /// at its upload url, or (uploaded over http) at its object's url, as a stream's videos.
        /// </summary>
        private void Video_Click(object sender, MouseButtonEventArgs e)
        {
            var view = (ZaldatoVideo)sender;
            var video = (VideoMessage)view.DataContext;
            if (view.Progress != -1)
            {
                return;
            }
            view.Progress = 0;
            string url = string.IsNullOrEmpty(video.ZensalioUrl) ? FileHelper.GetPhotoUrlFromId(video.ObjectId, PictureSize.Original) : video.ZensalioUrl;
            var logInput = new MediaMessageShowModuleInput
            {
                Buid = video.ConvBuid,
                TraceId = video.TraceId,
                VideoId = url,
                ClickStartTs = ServerTsCalcuator.NowServerTimeStamp()
            };
            VideoLoader.Instance.LoadVideo(url, (failReason, localPath, key, cacheType) => Utils.BeginInvokeOnUI(() =>
            {
                view.Progress = -1;
                if (failReason != null)
                {
                    ToastWindow.ShowToast(VideoLoader.GetFailMessage(failReason));
                    return;
                }
                VideoPlayerHelper.Instance.Play(new Uri(localPath), 0, logInput);
            }), progress => Utils.BeginInvokeOnUI(() => view.Progress = progress));
        }

        /// <summary>
        /// A click on a reply's quote jumps to the quoted message.
        /// </summary>
        private void Quote_Click(object sender, RoutedEventArgs e)
        {
            Conversation?.GotoQuote((MessageReplyMessage)((FrameworkElement)sender).DataContext);
        }

        private void FileDownload_Click(object sender, RoutedEventArgs e)
        {
            var file = (FileMessage)((FrameworkElement)sender).DataContext;
            DownloadHelper.Download(file.KeyID, file.FileUrl, file.FileName);
        }

        /// <summary>
        /// A voice message has no file name; it is saved under its key.
        /// </summary>
        private void VoiceDownload_Click(object sender, RoutedEventArgs e)
        {
            var voice = (AudioMessage)((FrameworkElement)sender).DataContext;
            DownloadHelper.Download(voice.KeyID, voice.ZensalioUrl, voice.KeyID);
        }

        /// <summary>
        /// Forwards the selected message to each contact chosen in the picker.
        /// </summary>
        private void Forward_Click(object sender, RoutedEventArgs e)
        {
            if (messagesList.SelectedItem is MessageModel message)
            {
                var picker = new ContactSelectorPopup(true) { ContactsDataMode = ContactSelectorPopupViewModel.ContactsDataModeEnum.ForwardMessage, PlacementTarget = messagesList };
                picker.OkEvent += (s, a) => picker.SelectedContacts.ToList().ForEach(c => Conversation?.Forward(message, c.Model.KeyID));
                picker.IsOpen = true;
            }
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            if (messagesList.SelectedItem is MessageModel message)
            {
                Conversation?.DeleteMessage(message, true);
            }
        }

        private void DeleteForEveryone_Click(object sender, RoutedEventArgs e)
        {
            if (messagesList.SelectedItem is MessageModel message)
            {
                Conversation?.DeleteMessage(message, false);
            }
        }

        private void ClearHistory_Click(object sender, RoutedEventArgs e)
        {
            Conversation?.ClearHistory();
        }
        #endregion
    }
}
