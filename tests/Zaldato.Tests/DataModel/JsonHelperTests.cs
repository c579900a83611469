using System.Collections.Generic;
using Zaldato.DataModel;
using Xunit;

namespace Zaldato.Tests.DataModel
{
    public class JsonHelperTests
    {
        [Fact]
        public void BrokenJsonFailsAndIsReportedWithItsCaller()
        {
            var reports = new List<JsonDeserializeErrorContext>();
            JsonHelper.SetDeserializeErrorReporter(reports.Add);
            try
            {
                Assert.False(JsonHelper.TryDeserialize("{\"a\":", out Dictionary<string, int> result, out string error));
                Assert.Null(result);
                Assert.StartsWith("json deserialize error:", error);
                var report = Assert.Single(reports);
                Assert.Equal(typeof(Dictionary<string, int>), report.TargetType);
                Assert.Equal(5, report.JsonLength);
                Assert.Equal(nameof(BrokenJsonFailsAndIsReportedWithItsCaller), report.CallerMemberName);
                Assert.NotNull(report.Exception);

                Assert.True(JsonHelper.TryDeserialize("{\"a\":1}", out result, out error));
                Assert.Equal(1, result["a"]);
                Assert.Null(error);
                Assert.Single(reports);
            }
            finally
            {
                JsonHelper.SetDeserializeErrorReporter(null);
            }
        }

        [Fact]
        public void EmptyAndNullJsonFailWithoutAReport()
        {
            int reports = 0;
            JsonHelper.SetDeserializeErrorReporter(_ => reports++);
            try
            {
                Assert.False(JsonHelper.TryDeserialize("", out List<int> result, out string error));
                Assert.Equal("json is null", error);
                Assert.False(JsonHelper.TryDeserialize("null", out result, out error));
                Assert.Equal("result is null", error);
                Assert.Equal(0, reports);
            }
            finally
            {
                JsonHelper.SetDeserializeErrorReporter(null);
            }
            // With no reporter set a failure is still only returned.
            Assert.False(JsonHelper.TryDeserialize("[1,", out List<int> _, out string _));
        }
    }
}
