using System;
using System.IO;
using Zaldato.CommonLog;
using Xunit;

namespace Zaldato.Tests.CommonLog
{
    public class LogHelperTests
    {
        private static string LogsFolder => Path.Combine(TestEnvironment.AppData, "zaldato", "logs");

        private static string NLogFile => Path.Combine(LogsFolder, "zaldato_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log");

        private static string XlogFile => Path.Combine(LogsFolder, "xlog", "zaldato_" + DateTime.Now.ToString("yyyyMMdd") + ".xlog");

        private static string Read(string path)
        {
            if (!File.Exists(path))
                return "";
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        [Fact]
        public void LinesGoToTheNLogFileWithLevelCallerAndException()
        {
            string info = "info " + Guid.NewGuid();
            string error = "error {0} " + Guid.NewGuid();

            LogHelper.Info(info);
            LogHelper.Error(error, new InvalidOperationException("boom"));

            string text = Read(NLogFile);
            Assert.Contains("[INFO] ", text);
            Assert.Contains("[" + nameof(LinesGoToTheNLogFileWithLevelCallerAndException) + "] " + info, text);
            // Braces stay as written, and the exception follows its line.
            Assert.Contains("LogHelperTests.cs:" + nameof(LinesGoToTheNLogFileWithLevelCallerAndException) + "] " + error, text);
            Assert.Contains("System.InvalidOperationException: boom", text);
        }

        [Fact]
        public void TheAbSwitchNamesChooseTheBackEnds()
        {
            try
            {
                string off = "off " + Guid.NewGuid();
                LogHelper.LogModule = LogModuleEnum.NoLogger;
                LogHelper.Warn(off);
                Assert.DoesNotContain(off, Read(NLogFile));
                Assert.DoesNotContain(off, Read(XlogFile));

                string xlogOnly = "xlog " + Guid.NewGuid();
                LogHelper.LogModule = LogModuleEnum.XLogger;
                LogHelper.Warn(xlogOnly);
                Assert.DoesNotContain(xlogOnly, Read(NLogFile));
                Assert.Contains("[W]", Read(XlogFile));
                Assert.Contains(xlogOnly, Read(XlogFile));

                string both = "both " + Guid.NewGuid();
                LogHelper.LogModule = LogModuleEnum.XLogger | LogModuleEnum.FtpLogger;
                LogHelper.Debug(both);
                Assert.Contains(both, Read(NLogFile));
                Assert.Contains(both, Read(XlogFile));
            }
            finally
            {
                LogHelper.LogModule = LogModuleEnum.NLog;
            }
        }
    }
}
