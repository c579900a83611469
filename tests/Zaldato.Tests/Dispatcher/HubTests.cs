using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zaldato.DataCommon;
using Zaldato.DataCore;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher;
using Zaldato.Dispatcher.Base;
using Zaldato.Tests.DataCore;

namespace Zaldato.Tests.Dispatcher
{
    /// <summary>A plug-in as the hub sees one; it keeps what reaches it.</summary>
    public class TestPlug : BasePlug
    {
        public readonly ConcurrentQueue<(ActionTypes type, TaskResult result)> Actions = new ConcurrentQueue<(ActionTypes, TaskResult)>();
        public readonly ConcurrentQueue<(HandleTypes type, HandleParamer data)> Handles = new ConcurrentQueue<(HandleTypes, HandleParamer)>();

        protected override void InitializeView() { }
        public override void OnAction(ActionTypes actionType, TaskResult e) => Actions.Enqueue((actionType, e));
        public override void OnHandle(HandleTypes handleType, HandleParamer data) => Handles.Enqueue((handleType, data));
        public override void Dispose() { }
    }

    /// <summary>
    /// The hub started on the core's shared client as the program starts it (Core has connected the
    /// core, which is all Manager.InitConnect does), with its main plug.
    /// </summary>
    public static class Hub
    {
        public static readonly TestPlug Main = new TestPlug();
        private static readonly Lazy<bool> started = new Lazy<bool>(() =>
        {
            Core.Ensure();
            return Manager.Instance.Initialize(Main);
        });

        public static void Ensure() => Assert.True(started.Value);

        /// <summary>Adds the peer as my buddy through the main plug; the added contact as raised.</summary>
        public static HeadModel AddBuddy(Peer peer, TestPlug plug = null)
        {
            Main.StartAction(ActionTypes.AddBuddy, new ActionParamer { Models = new List<string> { peer.Uid } });
            return Reached(plug ?? Main, ActionTypes.BuddyAdded, r => (r.Data as HeadModel)?.KeyID == peer.Uid).Data as HeadModel;
        }

        /// <summary>Waits until an action result of the type reaches the plug's OnAction.</summary>
        public static TaskResult Reached(TestPlug plug, ActionTypes type, Func<TaskResult, bool> match)
        {
            TaskResult found = default;
            Assert.True(Core.WaitUntil(() => plug.Actions.Any(a =>
            {
                found = a.result;
                return a.type == type && match(a.result);
            })), type + " did not reach the plug");
            return found;
        }
    }

    public class HubTests
    {
        [Fact]
        public void AnActionAPlugStartsReachesItsTaskAndTheResultComesBackToThePlug()
        {
            Hub.Ensure();
            var peer = Core.NewPeer();
            Assert.Equal(peer.Uid, Hub.AddBuddy(peer).KeyID);

            // A handle goes to every live plug, the sender's too.
            var other = new TestPlug();
            Hub.Main.StartHandle(HandleTypes.OpenChatById, new HandleParamer { Str0 = peer.Uid });
            Assert.Contains(other.Handles, h => h.type == HandleTypes.OpenChatById && h.data.Str0 == peer.Uid);
            Assert.Contains(Hub.Main.Handles, h => h.type == HandleTypes.OpenChatById && h.data.Str0 == peer.Uid);
        }

        [Fact]
        public void WhileAChatIsOpenALostConnectionIsTriedAgainAtOnce()
        {
            Hub.Ensure();
            // As the A/B switch start_chat_check_connection_win sets it.
            ApplicationSettings.Instance.StartChatCheckConnection = true;
            try
            {
                Raised.By(ActionTypes.NetworkNotAvailable, () => Market.Instance.RunTask(ActionTypes.Disconnected, new ActionParamer()));
                Raised.By(ActionTypes.HandlerNetState, () => Hub.Main.CheckConnection());
                Assert.True(Core.WaitUntil(() => Core.Server.Connection.Find(Market.Instance.SSID)?.Account?.Uid == Core.Me));
            }
            finally
            {
                Hub.Main.StopCheckConnection();
                ApplicationSettings.Instance.StartChatCheckConnection = false;
                Market.Instance.RunTask(ActionTypes.Reconnect, new ActionParamer { BoolValue0 = true });
                Core.SignIn(Core.Phone);
            }
        }

        [Fact]
        public void APlugInThePlugsFolderIsLoadedAndGetsTheCoresResults()
        {
            Hub.Ensure();
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugs");
            Directory.CreateDirectory(folder);
            // This assembly, as a plug-in: its one BasePlug subclass is TestPlug.
            File.Copy(typeof(TestPlug).Assembly.Location, Path.Combine(folder, "Zaldato.TestPlug.dll"), true);
            try
            {
                var loaded = Assert.Single(Manager.Instance.LoadPlugModule());
                Assert.Contains(loaded, Manager.Instance._plugs);
                // Loaded on its own, the copy's TestPlug is another type; its queue is one of shared types.
                var actions = (ConcurrentQueue<(ActionTypes, TaskResult)>)loaded.GetType().GetField("Actions").GetValue(loaded);

                var peer = Core.NewPeer();
                Hub.AddBuddy(peer);
                Assert.True(Core.WaitUntil(() => actions.Any(a => a.Item1 == ActionTypes.BuddyAdded && (a.Item2.Data as HeadModel)?.KeyID == peer.Uid)));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
