using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Zaldato.Tests.ConnectionTestsFirst", "Zaldato.Tests")]

namespace Zaldato.Tests
{
    /// <summary>
    /// Gives the tests their own application-data folder (a fresh Linux machine may have none).
    /// </summary>
    public static class TestEnvironment
    {
        public static string AppData { get; private set; }

        [ModuleInitializer]
        public static void Init()
        {
            AppData = Path.Combine(Path.GetTempPath(), "zaldato-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(AppData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
        }
    }

    /// <summary>
    /// NetMarket, Market and DBMarket are one per process: the connection tests, with their own
    /// server, run first and the tests of the core's shared client (DataCore.Core, also used by the
    /// plug-ins' tests and the start's sign-in) last.
    /// </summary>
    public class ConnectionTestsFirst : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName.Contains(".ChannelNetwork.") ? 0 : c.DisplayName.Contains(".DataCore.") || c.DisplayName.Contains(".Contact.") || c.DisplayName.Contains(".Message.") || c.DisplayName.Contains(".Start.") ? 2 : 1).ThenBy(c => c.DisplayName);
        }
    }
}
