using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Zaldato.CommonHelper;
using Xunit;

namespace Zaldato.Tests.CommonHelper
{
    /// <summary>
    /// A UI thread stand-in: one thread that runs what is posted or sent to it, in order.
    /// </summary>
    public sealed class SingleThreadContext : SynchronizationContext, IDisposable
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        public readonly Thread Thread;

        public SingleThreadContext()
        {
            Thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var work in queue.GetConsumingEnumerable())
                    work();
            }) { IsBackground = true };
            Thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() => { d(state); done.Set(); });
                done.Wait();
            }
        }

        public void Dispose() => queue.CompleteAdding();
    }

    public class UtilsTests
    {
        [Fact]
        public void WithoutUiContextActionsRunInlineOnTheCaller()
        {
            Utils.UIContext = null;
            int caller = Environment.CurrentManagedThreadId;
            int invoked = 0, begun = 0;

            Utils.InvokeOnUI(() => invoked = Environment.CurrentManagedThreadId);
            Utils.BeginInvokeOnUI(() => begun = Environment.CurrentManagedThreadId);

            Assert.Equal(caller, invoked);
            Assert.Equal(caller, begun);
        }

        [Fact]
        public void WithUiContextActionsRunOnTheUiThread()
        {
            using (var ui = new SingleThreadContext())
            using (var gate = new ManualResetEventSlim())
            using (var ran = new ManualResetEventSlim())
            {
                Utils.UIContext = ui;
                try
                {
                    int uiThread = ui.Thread.ManagedThreadId;

                    int invoked = 0;
                    Utils.InvokeOnUI(() => invoked = Environment.CurrentManagedThreadId);
                    Assert.Equal(uiThread, invoked);

                    // BeginInvokeOnUI returns before the action runs.
                    int begun = 0;
                    Utils.BeginInvokeOnUI(() => { gate.Wait(); begun = Environment.CurrentManagedThreadId; ran.Set(); });
                    Assert.False(ran.IsSet);
                    gate.Set();
                    Assert.True(ran.Wait(5000));
                    Assert.Equal(uiThread, begun);

                    // Invoking from the UI thread itself runs inline instead of waiting on itself.
                    int nested = 0;
                    Utils.InvokeOnUI(() => Utils.InvokeOnUI(() => nested = Environment.CurrentManagedThreadId));
                    Assert.Equal(uiThread, nested);

                    int delayed = 0;
                    ran.Reset();
                    Utils.DelayExecute(50, () => { delayed = Environment.CurrentManagedThreadId; ran.Set(); });
                    Assert.True(ran.Wait(5000));
                    Assert.Equal(uiThread, delayed);
                }
                finally
                {
                    Utils.UIContext = null;
                }
            }
        }

        [Fact]
        public void GroupAndMemberIdsAreToldApart()
        {
            Assert.True(Utils.IsGroupBuid("g1;"));
            Assert.True("g1;".IsGroupBuid());
            Assert.False(Utils.IsGroupBuid("u1"));
            Assert.False(Utils.IsGroupBuid("abc;zaldato"));
            Assert.False(Utils.IsGroupBuid(null));

            Assert.True(Utils.IsGroupMemberBuid("abc;zaldato"));
            Assert.False(Utils.IsGroupMemberBuid("g1;"));
            Assert.False(Utils.IsGroupMemberBuid("u1"));

            Assert.Equal("g1", Utils.GetGid("g1;"));
            Assert.Equal("u1", Utils.GetGid("u1"));

            Assert.Equal(Utils.GenerateStreamId("u1", "u2", false), Utils.GenerateStreamId("u2", "u1", false));
            Assert.Equal("g1", Utils.GenerateStreamId("u1", "g1;", true));
        }

        [Fact]
        public void RandomStringsHaveTheLengthAndAlphabetAskedFor()
        {
            var values = Enumerable.Range(0, 50).Select(_ => Utils.GetRandomString(16)).ToList();
            Assert.All(values, v => Assert.Matches("^[0-9a-zA-Z]{16}$", v));
            Assert.Equal(values.Count, values.Distinct().Count());
        }
    }
}
