using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaldato.Contact;
using Zaldato.Contact.ViewModels;
using Zaldato.CommonHelper.Collections;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher;
using Zaldato.Dispatcher.Base;
using Zaldato.Tests.DataCore;

namespace Zaldato.Tests.Contact
{
    /// <summary>
    /// The contacts plug joined to the shared core as Manager joins a loaded plug. Its constructor
    /// makes the WPF entry icon, which can't load here, so the plug is made without it and
    /// registered as the constructor would register it.
    /// </summary>
    public class ContactsListTests : IDisposable
    {
        private readonly ContactPlugEntry plug;
        private static readonly Recorder recorder = new Recorder();
        private static ContactsListViewModel List => ContactsListViewModel.Instance;

        public ContactsListTests()
        {
            Core.Ensure();
            plug = (ContactPlugEntry)RuntimeHelpers.GetUninitializedObject(typeof(ContactPlugEntry));
            typeof(ContactPlugEntry).GetField("main", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, plug);
        }

        private void Join() => Manager.Instance.Initialize(plug);

        public void Dispose()
        {
            Manager.Instance._plugs.Remove(plug);
        }

        private static ItemsModel[] Items() => List.ContactItems.ToArray();

        private static ItemsModel ItemOf(string keyId) => Items().FirstOrDefault(v => v.HeadModel?.KeyID == keyId);

        [Fact]
        public void TheListComesFromTheBuddySyncAndFollowsAddsRemarksAndDeletes()
        {
            // Made a buddy while the plug is away: only the sync at sign-on brings it.
            var early = Core.NewPeer();
            early.Call("AddBuddy", new JObject { ["Models"] = new JArray(Core.Me) });
            Assert.True(Core.WaitUntil(() => Core.Received.Any(r => r.type == ActionTypes.BuddyAdded && (r.result.Data as HeadModel)?.KeyID == early.Uid)));
            Join();
            // A fresh start knows no contacts hash, so its sync brings the full list.
            ZALDATO.Instance.User.ContactsHash = null;
            Core.SignIn(Core.Phone);
            Assert.True(Core.WaitUntil(() => ItemOf(early.Uid) != null));

            var peer = Core.NewPeer();
            peer.Call("AddBuddy", new JObject { ["Models"] = new JArray(Core.Me) });
            Assert.True(Core.WaitUntil(() => ItemOf(peer.Uid) != null));
            var item = ItemOf(peer.Uid);

            // The newest peer's alias (its phone) sorts last; a remark moves it.
            Assert.Same(item, Items().Last());
            Market.Instance.RunTask(ActionTypes.SetRemarkName, new ActionParamer { Str0 = peer.Uid, Str1 = "0 remark" });
            Assert.True(Core.WaitUntil(() => Items()[2] == item));
            Assert.Equal("0 remark", item.Name);
            Market.Instance.RunTask(ActionTypes.SetRemarkName, new ActionParamer { Str0 = peer.Uid, Str1 = "" });
            Assert.True(Core.WaitUntil(() => Items().Last() == item));

            Core.Run(ActionTypes.DeleteBuddy, new ActionParamer { Str0 = peer.Uid });
            Assert.True(Core.WaitUntil(() => ItemOf(peer.Uid) == null));
            Assert.NotNull(ItemOf(early.Uid));
        }

        [Fact]
        public void SelectingAnEntryOpensItsPageProfileOrChat()
        {
            Join();
            var peer = Core.NewPeer();
            peer.Call("AddBuddy", new JObject { ["Models"] = new JArray(Core.Me) });
            Assert.True(Core.WaitUntil(() => ItemOf(peer.Uid) != null));

            recorder.Handles.Clear();
            List.SelectedContactItem = Items().Single(v => v.ItemType == ContactType.CreateGroup);
            List.SelectedContactItem = Items().Single(v => v.ItemType == ContactType.FileHelper);
            List.SelectedContactItem = ItemOf(peer.Uid);

            Assert.Collection(recorder.Handles,
                h => Assert.Equal((HandleTypes.NavigateTo, (int)ContentType.CreateGroup, null), (h.type, h.para.Int0, h.para.Str0)),
                h => Assert.Equal((HandleTypes.OpenChatById, FileHelperModel.FileHelperKeyId, true), (h.type, h.para.Str0, h.para.BoolValue0)),
                h => Assert.Equal((HandleTypes.NavigateTo, (int)ContentType.Profile, peer.Uid), (h.type, h.para.Int0, h.para.Str0)));
            Assert.Equal(peer.Uid, List.CurrentSelectItem.KeyID);
        }

        [Fact]
        public void NewGroupAndFileHelperLeadThenContactsByNameAnyCase()
        {
            var items = new SortedObservableCollection<ItemsModel>
            {
                new ItemsModel(new UserModel { KeyID = "2", Alias = "carl" }, ContactType.NormalContact),
                new ItemsModel(new FileHelperModel(), ContactType.FileHelper),
                new ItemsModel(new UserModel { KeyID = "3", Alias = "Bob" }, ContactType.NormalContact),
                new ItemsModel(null, ContactType.CreateGroup),
                new ItemsModel(new UserModel { KeyID = "1", Alias = "ann" }, ContactType.NormalContact),
            };
            Assert.Equal(new[] { ContactType.CreateGroup, ContactType.FileHelper }, items.Take(2).Select(v => v.ItemType));
            Assert.Equal(new[] { "ann", "Bob", "carl" }, items.Skip(2).Select(v => v.Name));

            // A contact kept out of the contacts list stays out.
            var hidden = new UserModel { KeyID = Guid.NewGuid().ToString("N"), Alias = "hidden", IsBuddy = true, HideInContactsList = true };
            List.HandleBuddyAdded(hidden);
            Assert.Null(ItemOf(hidden.KeyID));
        }

        /// <summary>A plug that records the handles every plug is sent.</summary>
        private class Recorder : BasePlug
        {
            public readonly List<(HandleTypes type, HandleParamer para)> Handles = new List<(HandleTypes, HandleParamer)>();
            protected override void InitializeView() { }
            public override void OnAction(ActionTypes actionType, TaskResult e) { }
            public override void OnHandle(HandleTypes handleType, HandleParamer data) => Handles.Add((handleType, data));
            public override void Dispose() { }
        }
    }
}
