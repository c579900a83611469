// Stand-in for the story service: stories in memory for a day, seen by every account. A posted or
// deleted story is pushed to every signed-in session as type Story, name "sync_story",
// edata {add, add_public, delete:[{object_id}]}; a view goes to the viewer's sessions as
// "view_story" {object, buid: the owner}.
//   PostStory   {type, object_id?, imdata}         -> {object_id} (the phone posts stories)
//   GetStoryList                                    -> {objects, public_objects}; own stories carry
//                                                      "view": [viewer uid]
//   ViewStory   {Str0 owner, Str1 object id}
//   GetViewers  {Str0 object id}                    -> {viewers: [uid]} (the owner only)
//   DeleteStory {Str0 object id}                    (the owner only)
//   LikeStory   {Str0 owner, Str1 object id}        -> {likes}
//   CommentStory {Str0 text, Str1 owner, Str2 object id} -> {comments}
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ZaldatoServer
{
    public class Stories
    {
        private class Story
        {
            public string ObjectId, Owner, Type;
            public long Timestamp;
            public JObject Imdata;
            public readonly List<string> Viewers = new List<string>();
            public readonly HashSet<string> Likes = new HashSet<string>();
            public readonly List<(string uid, string text)> Comments = new List<(string, string)>();
        }

        private static readonly TimeSpan Lifetime = TimeSpan.FromDays(1);
        private readonly Dictionary<string, Story> stories = new Dictionary<string, Story>();
        private Connection connection;

        /// <summary>Posts a story of the owner and tells every session; returns its object id.</summary>
        public string Post(string owner, string type, JObject imdata, string objectId = null)
        {
            var story = new Story
            {
                ObjectId = string.IsNullOrEmpty(objectId) ? Guid.NewGuid().ToString("N") : objectId,
                Owner = owner,
                Type = type ?? "photo",
                Timestamp = (DateTime.UtcNow - DateTime.UnixEpoch).Ticks * 100,
                Imdata = imdata ?? new JObject()
            };
            lock (stories) stories[story.ObjectId] = story;
            Sync(new JArray(Json(story, null)), new JArray());
            return story.ObjectId;
        }

        /// <summary>Who liked the story and the comments on it, oldest first.</summary>
        public (List<string> likes, List<(string uid, string text)> comments) Reactions(string objectId)
        {
            var story = Find(objectId);
            lock (stories) return (story.Likes.ToList(), story.Comments.ToList());
        }

        internal void Register(StandInServer server)
        {
            connection = server.Connection;
            connection.Verb("PostStory", (session, data) =>
                new JObject { ["object_id"] = Post(Groups.SignedIn(session), data.Value<string>("type"), data["imdata"] as JObject, data.Value<string>("object_id")) });
            connection.Verb("GetStoryList", (session, data) =>
            {
                var uid = Groups.SignedIn(session);
                var since = (DateTime.UtcNow - Lifetime - DateTime.UnixEpoch).Ticks * 100;
                lock (stories)
                    return new JObject
                    {
                        ["objects"] = new JArray(stories.Values.Where(s => s.Timestamp > since).OrderByDescending(s => s.Timestamp).Select(s => Json(s, uid))),
                        ["public_objects"] = new JArray()
                    };
            });
            connection.Verb("ViewStory", (session, data) =>
            {
                var uid = Groups.SignedIn(session);
                var story = Find(data.Value<string>("Str1"));
                lock (stories)
                    if (story.Owner != uid && !story.Viewers.Contains(uid)) story.Viewers.Add(uid);
                connection.PushToAccount(uid, "Story", "view_story", new JObject { ["object"] = story.ObjectId, ["buid"] = story.Owner });
                return Groups.Success();
            });
            connection.Verb("GetViewers", (session, data) =>
            {
                var story = Owned(session, data.Value<string>("Str0"));
                lock (stories) return new JObject { ["viewers"] = new JArray(story.Viewers) };
            });
            connection.Verb("DeleteStory", (session, data) =>
            {
                var story = Owned(session, data.Value<string>("Str0"));
                lock (stories) stories.Remove(story.ObjectId);
                Sync(new JArray(), new JArray(new JObject { ["object_id"] = story.ObjectId }));
                return Groups.Success();
            });
            connection.Verb("LikeStory", (session, data) =>
            {
                var uid = Groups.SignedIn(session);
                var story = Find(data.Value<string>("Str1"));
                lock (stories)
                {
                    story.Likes.Add(uid);
                    return new JObject { ["likes"] = story.Likes.Count };
                }
            });
            connection.Verb("CommentStory", (session, data) =>
            {
                var uid = Groups.SignedIn(session);
                var story = Find(data.Value<string>("Str2"));
                lock (stories)
                {
                    story.Comments.Add((uid, data.Value<string>("Str0") ?? ""));
                    return new JObject { ["comments"] = story.Comments.Count };
                }
            });
        }

        private void Sync(JArray add, JArray delete)
        {
            var edata = new JObject { ["add"] = add, ["add_public"] = new JArray(), ["delete"] = delete };
            foreach (var session in connection.Sessions.Where(s => s.Account != null))
                connection.Push(session, "Story", "sync_story", edata);
        }

        /// <summary>A story as the client reads it; its viewers go only to its owner.</summary>
        private static JObject Json(Story story, string uid)
        {
            var imdata = (JObject)story.Imdata.DeepClone();
            imdata["sender"] = story.Owner;
            var json = new JObject
            {
                ["object_id"] = story.ObjectId,
                ["timestamp"] = story.Timestamp,
                ["type"] = story.Type,
                ["buid"] = story.Owner,
                ["imdata"] = imdata
            };
            if (uid == story.Owner) json["view"] = new JArray(story.Viewers);
            return json;
        }

        private Story Find(string objectId)
        {
            lock (stories) return stories.GetValueOrDefault(objectId ?? "") ?? throw new VerbException(404, "unknown story");
        }

        private Story Owned(ServerSession session, string objectId)
        {
            var story = Find(objectId);
            return story.Owner == Groups.SignedIn(session) ? story : throw new VerbException(403, "not the owner");
        }
    }
}
