using System;
using System.Threading;
using Zaldato.CommonHelper;
using Xunit;

namespace Zaldato.Tests.CommonHelper
{
    public class ThrottleManagerTests
    {
        [Fact]
        public void EachKeyLetsOneCallThroughPerWindow()
        {
            string a = "a-" + Guid.NewGuid(), b = "b-" + Guid.NewGuid();
            int runs = 0;

            Assert.True(ThrottleManager.Invoke(a, 200, () => runs++));
            Assert.False(ThrottleManager.Invoke(a, 200, () => runs++));
            Assert.True(ThrottleManager.Invoke(b, 200, () => runs++));
            Assert.Equal(2, runs);

            Thread.Sleep(300);
            Assert.True(ThrottleManager.Invoke(a, 200, () => runs++));
            Assert.Equal(3, runs);
        }

        [Fact]
        public void ZeroWindowAlwaysPassesAndBadArgumentsThrow()
        {
            string key = "z-" + Guid.NewGuid();
            Assert.True(ThrottleManager.TryAcquire(key, 0));
            Assert.True(ThrottleManager.TryAcquire(key, 0));

            Assert.Throws<ArgumentException>(() => ThrottleManager.TryAcquire("", 10));
            Assert.Throws<ArgumentOutOfRangeException>(() => ThrottleManager.TryAcquire(key, -1));
            Assert.Throws<ArgumentNullException>(() => ThrottleManager.Invoke(key, 10, null));
        }
    }
}
