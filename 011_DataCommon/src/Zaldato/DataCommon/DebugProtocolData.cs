/*
 * Keeps a process-wide map from string keys to pairs of strings, used only when the application is
 * not a release build. In a release build the map is never created, so stores are dropped and
 * lookups return null.
 */
using Zaldato.DataModel;
using System.Collections.Concurrent;
using System;
using System.Collections.Generic;

namespace Zaldato.DataCommon
{
    public class DebugProtocolData
    {
        /// <summary>
        /// Lazy builds the single instance once, on first access to Instance, even under concurrent
        /// callers.
        /// </summary>
        private static readonly Lazy<DebugProtocolData> lazy = new Lazy<DebugProtocolData>(() => new DebugProtocolData());

        public static DebugProtocolData Instance => lazy.Value;

        private ConcurrentDictionary<string, Tuple<string, string>> requestMethodMap;

        private DebugProtocolData()
        {
            if (!ApplicationProperties.Instance.IsRelease)
            {
                requestMethodMap = new ConcurrentDictionary<string, Tuple<string, string>>();
            }
        }

        public void StoreRequestMethod(string key, Tuple<string, string> value)
        {
            if (!ApplicationProperties.Instance.IsRelease && requestMethodMap != null)
            {
                // TryAdd keeps the first value stored for a key and ignores later duplicates.
                requestMethodMap.TryAdd(key, value);
            }
        }

        public Tuple<string, string> GetRequestMethod(string key)
        {
            if (!ApplicationProperties.Instance.IsRelease && requestMethodMap != null)
            {
                Tuple<string, string> valueTuple;
                // For a missing key, TryGetValue leaves valueTuple null.
                requestMethodMap.TryGetValue(key, out valueTuple);
                return valueTuple;
            }
            else
            {
                return null;
            }
        }
    }
}
