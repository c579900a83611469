using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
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
    /// Contacts through ForChatersTask, ForDBTask and ContactsManager, against the server stand-in,
    /// with a fresh peer account per test.
    /// </summary>
    public class ContactTests
    {
        public ContactTests()
        {
            Core.Ensure();
        }

        private static void Start(ActionTypes type, ActionParamer para) => Market.Instance.RunTask(type, para);

        private static HeadModel Model(string buid) => (HeadModel)Market.Instance.RunTask(ActionTypes.GetHeadModelById, new ActionParamer { Str0 = buid });

        private static T Stored<T>(string key) where T : class =>
            DBMarket.Instance.Execute(DBActionTypes.GetByKeyID, new ActionParamer { Str0 = typeof(T).ToString(), Str1 = key }).Data as T;

        private static long StoredContactsVersion() =>
            long.TryParse(DBMarket.Instance.Execute(DBActionTypes.ReadVersion, new ActionParamer { Str0 = "ContactsVersion" }).Data as string, out long v) ? v : -1;

        /// <summary>Adds the peer as my buddy and waits for the push that tells the client.</summary>
        private static UserModel AddBuddy(Peer peer)
        {
            var added = Raised.By(ActionTypes.BuddyAdded,
                () => Core.Run(ActionTypes.AddBuddy, new ActionParamer { Models = new List<string> { peer.Uid } }),
                r => (r.Data as HeadModel)?.KeyID == peer.Uid);
            return (UserModel)added.Data;
        }

        private static void Disconnect(Peer peer)
        {
            using var http = new HttpClient();
            http.PostAsync(Core.Server.BaseUrl + "disconnect",
                new StringContent(new JObject { ["ssid"] = peer.Ssid }.ToString(), Encoding.UTF8, "application/json")).Wait();
        }

        private static TaskResult SyncBuddyList(Func<TaskResult, bool> match)
        {
            return Raised.By(ActionTypes.SyncBuddyList, () => Start(ActionTypes.SyncBuddyList, new ActionParamer { BoolValue0 = true }), match);
        }

        private static TaskResult FullBuddyList()
        {
            ZALDATO.Instance.User.ContactsHash = null;
            return SyncBuddyList(r => r.PullValid);
        }

        [Fact]
        public void SyncBuddyListBringsTheServersBuddies()
        {
            string phone = NewPhone();
            var peer = new Peer(phone);
            peer.Call("AddBuddy", new JObject { ["Models"] = new JArray(Me) });

            var synced = SyncBuddyList(r => r.PullValid && ((List<HeadModel>)r.Data).Any(m => m.KeyID == peer.Uid));

            var buddy = (UserModel)((List<HeadModel>)synced.Data).Single(m => m.KeyID == peer.Uid);
            Assert.True(buddy.IsBuddy);
            Assert.Equal(phone, buddy.Alias);
            Assert.Contains(buddy, (List<HeadModel>)Market.Instance.RunTask(ActionTypes.GetAllBuddies, new ActionParamer()));
            Assert.True(Core.WaitUntil(() => Stored<UserModel>(peer.Uid)?.IsBuddy == true));
        }

        [Fact]
        public void AnUnchangedBuddyListComesBackAsPrimitivesOnly()
        {
            var peer = NewPeer();
            var buddy = AddBuddy(peer);
            // The peer goes offline: its primitive says so once the list is unchanged.
            Disconnect(peer);
            FullBuddyList();

            // A sync that still had buddies to add forgets the hash, so the next one is full again.
            TaskResult result = default;
            for (int i = 0; i < 3 && result.Flag != 1; i++)
                result = SyncBuddyList(r => true);

            Assert.Equal(1, result.Flag);
            Assert.False(result.PullValid);
            Assert.Null(result.Data);
            Assert.Equal(Primitive.Offline, buddy.Primitive);
        }

        [Fact]
        public void TheContactsVersionIsKeptSoSyncedRemarksAreNotFetchedAgain()
        {
            var buddy = AddBuddy(NewPeer());
            long before = StoredContactsVersion();
            // Remarks set on my other device: each reaches this one by its push only.
            var otherDevice = new Peer(Core.Phone);
            otherDevice.Call("SaveRemarkName", new JObject { ["Str0"] = buddy.KeyID, ["Str1"] = "Ann" });
            Assert.True(Core.WaitUntil(() => buddy.Remark == "Ann"));
            FullBuddyList();
            Assert.True(Core.WaitUntil(() => StoredContactsVersion() > before && StoredContactsVersion() == ZALDATO.Instance.User.ContactsVersion));
            long synced = StoredContactsVersion();
            // The version is stored before the sync applies its notes: let those land first.
            Thread.Sleep(300);

            // Changed here only: a sync that fetched every remark again would put "Ann" back.
            buddy.Remark = "kept";
            // Another remark moves the server's version on.
            otherDevice.Call("SaveRemarkName", new JObject { ["Str0"] = Guid.NewGuid().ToString("N").Substring(0, 16), ["Str1"] = "other" });
            FullBuddyList();
            Assert.True(Core.WaitUntil(() => StoredContactsVersion() > synced));

            Assert.Equal("kept", buddy.Remark);
        }

        [Fact]
        public void LookUpAChatOrContactById()
        {
            var buddy = AddBuddy(NewPeer());

            Assert.Same(buddy, Model(buddy.KeyID));
            Assert.IsType<GroupModel>(Model("g" + Guid.NewGuid().ToString("N") + ";"));
            Assert.IsType<FileHelperModel>(Model("1000000000"));
            Assert.Null(Market.Instance.RunTask(ActionTypes.GetHeadModelById, new ActionParamer { Str0 = Guid.NewGuid().ToString("N"), BoolValue0 = true }));

            var chat = (ChaterModel)Market.Instance.RunTask(ActionTypes.GetChaterById, new ActionParamer { Str0 = buddy.KeyID, BoolValue0 = true });
            Assert.Same(buddy, chat.ChatTarget);
            Assert.True(Stored<ChaterModel>(buddy.KeyID).ShowInChatsList);
        }

        [Fact]
        public void AddAndDeleteAContact()
        {
            var peer = NewPeer();
            var buddy = AddBuddy(peer);
            Assert.True(buddy.IsBuddy);
            Assert.True(Core.WaitUntil(() => Stored<UserModel>(peer.Uid)?.IsBuddy == true));
            // Adding is mutual: the peer is told about me.
            Assert.Contains(peer.Poll(), p => p["data"].Value<string>("name") == "buddy_added" && p["data"]["edata"][0].Value<string>("buid") == Me);

            Raised.By(ActionTypes.BuddyDeleted, () => Core.Run(ActionTypes.DeleteBuddy, new ActionParamer { Str0 = peer.Uid }),
                r => ReferenceEquals(r.Data, buddy));

            Assert.False(buddy.IsBuddy);
            Assert.True(Core.WaitUntil(() => Stored<UserModel>(peer.Uid)?.IsBuddy == false));
            Assert.DoesNotContain(buddy, (List<HeadModel>)Market.Instance.RunTask(ActionTypes.GetAllBuddies, new ActionParamer()));
        }

        [Fact]
        public void BlockAndUnblockRoundTrip()
        {
            var buddy = AddBuddy(NewPeer());

            Raised.By(ActionTypes.BlockContact, () => Start(ActionTypes.BlockContact, new ActionParamer { Str0 = buddy.KeyID, BoolValue0 = true }),
                r => ReferenceEquals(r.Model, buddy));
            Assert.True(buddy.IsBlocked);
            var blocked = Raised.By(ActionTypes.GetBlockedBuddies, () => Start(ActionTypes.GetBlockedBuddies, new ActionParamer()));
            Assert.Contains(buddy, (List<HeadModel>)blocked.Data);
            Assert.True(Stored<UserModel>(buddy.KeyID).IsBlocked);

            Start(ActionTypes.BlockContact, new ActionParamer { Str0 = buddy.KeyID, BoolValue0 = false });
            Assert.True(Core.WaitUntil(() => !buddy.IsBlocked));
            blocked = Raised.By(ActionTypes.GetBlockedBuddies, () => Start(ActionTypes.GetBlockedBuddies, new ActionParamer()));
            Assert.DoesNotContain(buddy, (List<HeadModel>)blocked.Data);
        }

        [Fact]
        public void MuteAndFavouriteAreKeptByTheServer()
        {
            var buddy = AddBuddy(NewPeer());

            Start(ActionTypes.Muted, new ActionParamer { Str0 = buddy.KeyID, BoolValue0 = true });
            Start(ActionTypes.Favorite, new ActionParamer { Str0 = buddy.KeyID, BoolValue0 = true });
            Assert.True(Core.WaitUntil(() => buddy.IsMuted && buddy.IsFavorite));

            // Lost here: the server's list gives them back.
            buddy.IsMuted = buddy.IsFavorite = false;
            FullBuddyList();
            Assert.True(buddy.IsMuted);
            Assert.True(buddy.IsFavorite);

            Start(ActionTypes.Muted, new ActionParamer { Str0 = buddy.KeyID, BoolValue0 = false });
            Assert.True(Core.WaitUntil(() => !buddy.IsMuted));
        }

        [Fact]
        public void ARemarkNameWinsOverTheAliasUntilCleared()
        {
            var buddy = AddBuddy(NewPeer());
            string alias = buddy.Alias;
            int acks = 0;

            Start(ActionTypes.SetRemarkName, new ActionParamer { Str0 = buddy.KeyID, Str1 = "Bob", onDispatcherAckCallback = () => Interlocked.Increment(ref acks) });
            Assert.True(Core.WaitUntil(() => acks > 0));
            Assert.Equal("Bob", buddy.AliasByRemark);
            Assert.Equal("Bob", Stored<UserModel>(buddy.KeyID).Remark);

            // The server's own view of the contact (its alias) leaves the remark in front.
            FullBuddyList();
            Assert.Equal(alias, buddy.Alias);
            Assert.Equal("Bob", buddy.AliasByRemark);
            Assert.Equal(1, acks);
            // The sync's notes land after its reply: let them, before the remark is cleared.
            Thread.Sleep(300);

            Start(ActionTypes.SetRemarkName, new ActionParamer { Str0 = buddy.KeyID, Str1 = "" });
            Assert.True(Core.WaitUntil(() => buddy.AliasByRemark == alias));
        }

        [Fact]
        public void ShareProfileAsksTheServer()
        {
            var asked = new ManualResetEventSlim();
            Start(ActionTypes.GetShareProfile, new ActionParamer { onDispatcherAckCallback = asked.Set });
            Assert.True(asked.Wait(5000));
        }

        [Fact]
        public void ContactChangesPushedByTheServerUpdateTheClient()
        {
            var peer = NewPeer();

            // The peer adds me: my client learns it from the push alone.
            var added = Raised.By(ActionTypes.BuddyAdded, () => peer.Call("AddBuddy", new JObject { ["Models"] = new JArray(Me) }),
                r => (r.Data as HeadModel)?.KeyID == peer.Uid);
            var buddy = (UserModel)added.Data;
            Assert.True(buddy.IsBuddy);
            Assert.Same(buddy, Model(peer.Uid));
            Assert.True(Core.WaitUntil(() => Stored<UserModel>(peer.Uid)?.IsBuddy == true));

            // A remark set on my other device reaches this one.
            new Peer(Core.Phone).Call("SaveRemarkName", new JObject { ["Str0"] = peer.Uid, ["Str1"] = "Carl" });
            Assert.True(Core.WaitUntil(() => buddy.Remark == "Carl"));
            Assert.True(Core.WaitUntil(() => Stored<UserModel>(peer.Uid)?.Remark == "Carl"));
        }

        [Fact]
        public void ModelsAreAddedUpdatedReplacedAndDeletedThroughForDBTask()
        {
            string key = Guid.NewGuid().ToString("N");
            var user = new UserModel { KeyID = key, Alias = "one" };

            Start(ActionTypes.DBAddByModel, new ActionParamer { Target = user });
            Assert.Equal("one", Stored<UserModel>(key).Alias);

            user.Alias = "two";
            Start(ActionTypes.DBUpdateByModel, new ActionParamer { Target = user });
            Assert.Equal("two", Stored<UserModel>(key).Alias);

            Start(ActionTypes.DBAddOrReplaceModel, new ActionParamer { Models = new List<UserModel> { new UserModel { KeyID = key, Alias = "three" } } });
            Assert.Equal("three", Stored<UserModel>(key).Alias);

            Start(ActionTypes.DBDeleteByModel, new ActionParamer { Target = user });
            Assert.Null(Stored<UserModel>(key));
        }
    }
}
