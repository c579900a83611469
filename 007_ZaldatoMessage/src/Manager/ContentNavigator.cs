using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.ControlViewModels;
using Zaldato.Dispatcher.Controls;
using Zaldato.Dispatcher.Profile;
using Zaldato.Dispatcher.Windows;
using Zaldato.Message.ViewModels;
using Zaldato.Message.ViewModels.ChildViewModels;
using Zaldato.Message.ViewModels.OtherViewModels;
using Zaldato.Message.Views;
using Zaldato.Message.Views.OtherViews;

namespace Zaldato.Message.Manager
{
    /// <summary>
    /// Shows the pages of the plug's content view (UI thread only).
    /// </summary>
    public class ContentNavigator
    {
        public static ContentNavigator Instance { get; } = new ContentNavigator();

        private ContentNavigator()
        {
        }

        /// <summary>
        /// Shows the page of the type; para names its subject where it has one (the profile's user).
        /// </summary>
        public void NavigateToContent<T>(ContentType contentType, T para)
        {
            var plug = MessagePlugEntry.Instance;
            switch (contentType)
            {
                case ContentType.BlockedContacts:
                    plug.SwitchCurrentView(ViewsFactory.Instance.GetView(() => new BlockedContactsView { DataContext = BlockedContactsViewModel.Instance }), false);
                    BlockedContactsViewModel.Instance.Load();
                    break;
                case ContentType.CreateGroup:
                    plug.SwitchCurrentView(ViewsFactory.Instance.GetView(() => new CreateGroupView()), false);
                    break;
                case ContentType.SendFeedback:
                    plug.SwitchCurrentView(ViewsFactory.Instance.GetView(() => new SendFeedbackView { DataContext = new SendFeedbackViewModel() }), false);
                    break;
                case ContentType.Profile:
                    var user = plug.StartAction(ActionTypes.GetHeadModelById, new ActionParamer { Str0 = para as string }) as UserModel;
                    if (user != null)
                    {
                        ProfileViewModel.Instance.UpdateUser(user);
                        plug.SwitchCurrentView(ViewsFactory.Instance.GetView(() => new ProfileView()), false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the conversation's view, the one kept in the content grid when there is one.
        /// </summary>
        public void ShowConversation(ConversationViewModel conversation)
        {
            var plug = MessagePlugEntry.Instance;
            var view = plug.GetConversationViewByKeyID(conversation.KeyId)
                ?? (plug.ContentView as Grid)?.Children.OfType<ConversationView>().FirstOrDefault(v => v.DataContext == conversation)
                ?? new ConversationView { DataContext = conversation };
            plug.SwitchCurrentView(view);
        }

        /// <summary>
        /// Shows the stories page and plays the stories given.
        /// </summary>
        public void ShowStories(List<Story> stories)
        {
            var plug = MessagePlugEntry.Instance;
            var view = (plug.ContentView as Grid)?.Children.OfType<StoriesView>().FirstOrDefault()
                ?? new StoriesView { DataContext = ChatsListViewModel.Instance };
            plug.SwitchCurrentView(view);
            if (stories.Count > 0)
            {
                StoriesPlayerWindow.Play(stories);
            }
        }
    }
}
