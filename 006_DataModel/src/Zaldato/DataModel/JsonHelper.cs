/*
 * Wraps Json.NET deserialization in a call that never throws: it returns success as a bool and
 * gives an error string. Any exception is forwarded to one process-wide reporter callback. Callers
 * register that callback through SetDeserializeErrorReporter. When deserialization throws,
 * TryDeserialize fills a JsonDeserializeErrorContext with the target type, the exception, the
 * input length and the caller location the compiler supplies, then passes it to the callback.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Zaldato.DataModel
{
    /// <summary>
    /// Carries the details of one failed deserialization; its setters are internal, so only this
    /// assembly fills it.
    /// </summary>
    public sealed class JsonDeserializeErrorContext
    {
        public Type TargetType { get; internal set; }

        public Exception Exception { get; internal set; }

        public int JsonLength { get; internal set; }

        public string CallerMemberName { get; internal set; }

        public string CallerFilePath { get; internal set; }

        public int CallerLineNumber { get; internal set; }
    }


    public class JsonHelper
    {
        /// <summary>
        /// One shared callback: each SetDeserializeErrorReporter call replaces it, and null turns
        /// reporting off.
        /// </summary>
        private static Action<JsonDeserializeErrorContext> deserializeErrorReporter;

        public static void SetDeserializeErrorReporter(Action<JsonDeserializeErrorContext> reporter)
        {
            deserializeErrorReporter = reporter;
        }

        /// <summary>
        /// The compiler fills the caller parameters at each call site, so callers normally leave
        /// them out.
        /// </summary>
        public static bool TryDeserialize<T>(string json, out T result, out string error,
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLineNumber = 0)
        {
            try
            {
                // Null or empty input fails here without reaching the reporter.
                if (string.IsNullOrEmpty(json))
                {
                    result = default(T);
                    error = "json is null";
                    return false;
                }

                result = JsonConvert.DeserializeObject<T>(json);
                // Json.NET yields null for input such as the literal null, so that counts as a
                // failure too.
                if (result == null)
                {
                    error = "result is null";
                    return false;
                }

                error = null;
                return true;
            }
            catch (Exception ex)
            {
                result = default(T);
                error = "json deserialize error: " + ex.Message;
                // Only exceptions reach the reporter; the two plain failures above do not.
                ReportDeserializeError(new JsonDeserializeErrorContext
                {
                    TargetType = typeof(T),
                    Exception = ex,
                    JsonLength = json?.Length ?? 0,
                    CallerMemberName = callerMemberName,
                    CallerFilePath = callerFilePath,
                    CallerLineNumber = callerLineNumber
                });
                return false;
            }
        }

        private static void ReportDeserializeError(JsonDeserializeErrorContext context)
        {
            deserializeErrorReporter?.Invoke(context);
        }
    }
}
