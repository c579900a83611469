using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
}
