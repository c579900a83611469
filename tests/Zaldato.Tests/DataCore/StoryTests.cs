using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;

using static Zaldato.Tests.DataCore.Core;

namespace Zaldato.Tests.DataCore
{
    /// <summary>
    /// Stories through ForStoryTask and the story pushes Market hands it, against the server
    /// stand-in; the peers post stories as their phones would.
    /// </summary>
    public class StoryTests
    {
        public StoryTests()
        {
            Core.Ensure();
        }

        private static string Post(Peer peer, string desc) =>
            peer.Call("PostStory", new JObject { ["type"] = "photo", ["imdata"] = new JObject { ["desc"] = desc } }).Value<string>("object_id");

        private static Story Stored(string objectId) =>
            DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = typeof(Story).ToString(), Str1 = objectId }).Data as Story;

        private static bool Holds(TaskResult result, string objectId) =>
            (result.Data as List<Story>)?.Any(s => s.ObjectId == objectId) == true;

        /// <summary>Syncs from the server as the chat list does, and gives the story of the id.</summary>
        private static Story Sync(string objectId)
        {
            // After the push of the post, so that it isn't taken for the sync.
            Core.WaitFor(ActionTypes.SyncStories, r => Holds(r, objectId));
            var synced = Raised.By(ActionTypes.SyncStories,
                () => Market.Instance.RunTask(ActionTypes.SyncStories, new ActionParamer { BoolValue0 = true }), r => Holds(r, objectId));
            Assert.Equal(TaskResultTypes.Success, synced.ResultType);
            return ((List<Story>)synced.Data).Single(s => s.ObjectId == objectId);
        }

        [Fact]
        public void SyncStoriesBringsThePostedStoriesAndStoresThem()
        {
            var peer = NewPeer();
            string id = Post(peer, "at the beach");

            var story = Sync(id);

            Assert.Equal(peer.Uid, story.Buid);
            Assert.Equal("at the beach", story.Description);
            Assert.True(story.IsPhoto);
            Assert.False(story.IsOwn);
            Assert.Equal(peer.Uid, Stored(id).Buid);
        }

        [Fact]
        public void AViewedStoryIsMarkedAndItsOwnerSeesTheViewer()
        {
            var peer = NewPeer();
            string id = Post(peer, "view me");
            var story = Sync(id);

            Market.Instance.RunTask(ActionTypes.ViewStory, new ActionParamer { Target = story });

            Assert.True(Core.WaitUntil(() => Stored(id)?.IsViewed == true));
            Assert.Equal(id, Core.WaitFor(ActionTypes.ViewStory, r => r.Info == id).Info);
            Assert.Equal(new[] { Me }, peer.Call("GetViewers", new JObject { ["Str0"] = id })["viewers"].Values<string>());
            // The story pushed again, as an edit is, keeps its viewed flag.
            Raised.By(ActionTypes.SyncStories, () => peer.Call("PostStory", new JObject { ["type"] = "photo", ["object_id"] = id, ["imdata"] = new JObject { ["desc"] = "view me" } }),
                r => Holds(r, id));
            Assert.True(Stored(id).IsViewed);
        }

        [Fact]
        public void MyOwnStoryReportsWhoViewedIt()
        {
            Peer first = NewPeer(), second = NewPeer();
            string id = Core.Server.Stories.Post(Me, "photo", new JObject { ["desc"] = "mine" });
            first.Call("ViewStory", new JObject { ["Str0"] = Me, ["Str1"] = id });
            second.Call("ViewStory", new JObject { ["Str0"] = Me, ["Str1"] = id });

            var viewers = Core.Run(ActionTypes.GetViewers, new ActionParamer { Str0 = id });

            Assert.Equal(new[] { first.Uid, second.Uid }, viewers["viewers"].Values<string>());
            var story = Sync(id);
            Assert.True(story.IsOwn);
            Assert.Equal(new[] { first.Uid, second.Uid }, story.Viewers.Select(v => v.KeyID));
            // Only the owner gets the viewers.
            Assert.Throws<InvalidOperationException>(() => first.Call("GetViewers", new JObject { ["Str0"] = id }));
        }

        [Fact]
        public void LikesAndCommentsReachTheStory()
        {
            var peer = NewPeer();
            string id = Post(peer, "like me");
            var story = Sync(id);

            Market.Instance.RunTask(ActionTypes.LikeStory, new ActionParamer { Target = story });
            Market.Instance.RunTask(ActionTypes.CommentStory, new ActionParamer { Target = story, Str0 = "nice one" });

            Assert.True(Core.WaitUntil(() => Core.Server.Stories.Reactions(id).likes.Contains(Me)));
            Assert.True(Core.WaitUntil(() => Core.Server.Stories.Reactions(id).comments.Contains((Me, "nice one"))));
        }

        [Fact]
        public void DeletingMyStoryRemovesItEverywhere()
        {
            var peer = NewPeer();
            string id = Core.Server.Stories.Post(Me, "photo", new JObject());
            var story = Sync(id);
            Assert.NotNull(Stored(id));

            var deleted = Raised.By(ActionTypes.DeleteStory,
                () => Market.Instance.RunTask(ActionTypes.DeleteStory, new ActionParamer { Target = story }), r => ReferenceEquals(r.Model, story));

            Assert.Equal(TaskResultTypes.Success, deleted.ResultType);
            PeerPushes.Wait(peer, "Story", "sync_story", e => e["delete"].Any(d => d.Value<string>("object_id") == id));
            // The push takes the row out of my store too.
            Assert.True(Core.WaitUntil(() => Stored(id) == null));
            Assert.DoesNotContain(peer.Call("GetStoryList", new JObject())["objects"], o => o.Value<string>("object_id") == id);
        }
    }
}
