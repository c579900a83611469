using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.Dispatcher.ControlViewModels;
using Zaldato.Dispatcher.Helpers;
using Zaldato.Dispatcher.Profile;
using Zaldato.Tests.DataCore;

namespace Zaldato.Tests.Dispatcher
{
    /// <summary>The shared UI's view models and helpers, driven as their views drive them.</summary>
    public class ViewModelTests
    {
        public ViewModelTests() => Hub.Ensure();

        [Fact]
        public void AContactAddedThroughCommonMethodsIsFavouredRemarkedAndRemovedFromItsProfile()
        {
            var peer = Core.NewPeer();
            var acked = new ManualResetEventSlim();
            CommonMethods.AddContact(new List<string> { peer.Uid }, reply => { if (reply != null) acked.Set(); });
            Assert.True(acked.Wait(5000));
            var user = (UserModel)Hub.Reached(Hub.Main, ActionTypes.BuddyAdded, r => (r.Data as HeadModel)?.KeyID == peer.Uid).Data;

            var profile = ProfileViewModel.Instance;
            profile.UpdateUser(user);
            Assert.True(profile.ShowRemarkEditor);
            profile.AddToFavoritesCommand.Execute(null);
            Assert.True(Core.WaitUntil(() => user.IsFavorite));
            profile.UpdateRemark("  Ann ");
            Assert.True(Core.WaitUntil(() => user.Remark == "Ann"));

            profile.RemoveContactCommand.Execute(null);
            Hub.Reached(Hub.Main, ActionTypes.BuddyDeleted, r => (r.Data as HeadModel)?.KeyID == peer.Uid);
            Assert.False(user.IsBuddy);
        }

        [Fact]
        public void AValueTypePropertysChangeRaisesItsOwnName()
        {
            var profile = ProfileViewModel.Instance;
            var raised = new ConcurrentQueue<string>();
            PropertyChangedEventHandler record = (s, e) => raised.Enqueue(e.PropertyName);
            profile.PropertyChanged += record;
            profile.UpdateUser(new UserModel { KeyID = Core.NewPeer().Uid });
            profile.ShowMoreMenuCommand.Execute(null);
            profile.PropertyChanged -= record;

            Assert.Contains("IsMe", raised);
            Assert.Contains("ShowMoreMenu", raised);
        }

        [Fact]
        public void ThePickerListsWhomTheChatsAreWithNewestFirst()
        {
            Peer first = Core.NewPeer(), second = Core.NewPeer();
            Chat.PeerSends(first, Core.Me, "one");
            Chat.PeerSends(second, Core.Me, "two");

            // As the contact picker asks when it opens.
            List<string> Picked() => ((List<HeadModel>)Hub.Main.StartAction(ActionTypes.RecentContact)).Select(h => h.KeyID).ToList();
            Assert.True(Core.WaitUntil(() => Picked().Contains(first.Uid) && Picked().IndexOf(second.Uid) is int i && i >= 0 && i < Picked().IndexOf(first.Uid)));
        }

        [Fact]
        public void TheFeedbackFormGetsItsTokenAndItsPostArrives()
        {
            var form = new SendFeedbackViewModel();
            Assert.True(Core.WaitUntil(() => form.AuthToken != null));
            form.Message = "The chat list does not scroll to the newest chat " + Guid.NewGuid();
            form.Email = "ann@example.org";

            // What the send command posts once its checks pass (an empty text opens a WPF message box).
            var post = (Task)typeof(SendFeedbackViewModel).GetMethod("HttpSendFeedback", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
            Assert.True(post.Wait(10000));

            JObject kept = Assert.Single(Core.Server.Feedback.Received, f => f.Value<string>("content") == form.Message);
            Assert.Equal(Core.Me, kept.Value<string>("uid"));
            Assert.Equal("ann@example.org", kept.Value<string>("email"));
        }
    }
}
