using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Zaldato.CommonHelper
{
    /// <summary>
    /// 统一节流管理器。
    /// 
    /// 语义：
    /// 1. 同一个 key 在节流窗口期内，只允许第一次通过；
    /// 2. 窗口期内的后续请求都会被丢弃（返回 false）；
    /// 3. 使用单调时钟判断窗口期，不受系统时间变化影响。
    /// </summary>
    public static class ThrottleManager
    {
        /// <summary>
        /// 默认 key。
        /// 适合原来那种全局只需要一个节流开关的场景。
        /// </summary>
        public const string DefaultKey = "Zaldato.CommonHelper.Throttle.Default";

        /// <summary>
        /// Per-key state: when the key last passed and the window length that applied at that time.
        /// </summary>
        private sealed class ThrottleEntry
        {
            public long Timestamp;
            public long IntervalTicks;
        }
        private static readonly object syncRoot = new object();
        private static readonly Dictionary<string, ThrottleEntry> entries =
            new Dictionary<string, ThrottleEntry>(StringComparer.Ordinal);

        /// <summary>
        /// 使用默认 key 执行节流。
        /// 使用毫秒作为节流间隔。
        /// 
        /// 在 <paramref name="intervalMilliseconds"/> 时间窗口内：
        /// - 第一次进入会执行 <paramref name="action"/>
        /// - 后续请求会被丢弃，不执行 <paramref name="action"/>
        /// </summary>
        /// <param name="intervalMilliseconds">节流间隔，单位：毫秒</param>
        /// <param name="action">允许通过后执行的逻辑</param>
        /// <returns>
        /// true  表示允许执行；
        /// false 表示被节流丢弃。
        /// </returns>
        public static bool Invoke(int intervalMilliseconds, Action action)
        {
            return Invoke(DefaultKey, intervalMilliseconds, action);
        }

        /// <summary>
        /// 使用默认 key 执行节流。
        /// 使用 TimeSpan 表示节流间隔。
        /// </summary>
        /// <param name="interval">节流间隔</param>
        /// <param name="action">允许通过后执行的逻辑</param>
        /// <returns>
        /// true  表示允许执行；
        /// false 表示被节流丢弃。
        /// </returns>
        public static bool Invoke(TimeSpan interval, Action action)
        {
            return Invoke(DefaultKey, interval, action);
        }

        /// <summary>
        /// 对指定 key 执行节流。
        /// 使用毫秒作为节流间隔。
        /// 
        /// 在 <paramref name="intervalMilliseconds"/> 时间窗口内：
        /// - 第一次进入会执行 <paramref name="action"/>
        /// - 后续请求会被丢弃，不执行 <paramref name="action"/>
        /// </summary>
        /// <param name="key">节流 key</param>
        /// <param name="intervalMilliseconds">节流间隔，单位：毫秒</param>
        /// <param name="action">允许通过后执行的逻辑</param>
        /// <returns>
        /// true  表示允许执行；
        /// false 表示被节流丢弃。
        /// </returns>
        public static bool Invoke(string key, int intervalMilliseconds, Action action)
        {
            return Invoke(key, TimeSpan.FromMilliseconds(intervalMilliseconds), action);
        }

        /// <summary>
        /// 对指定 key 执行节流。
        /// 使用 TimeSpan 表示节流间隔。
        /// </summary>
        /// <param name="key">节流 key</param>
        /// <param name="interval">节流间隔</param>
        /// <param name="action">允许通过后执行的逻辑</param>
        /// <returns>
        /// true  表示允许执行；
        /// false 表示被节流丢弃。
        /// </returns>
        public static bool Invoke(string key, TimeSpan interval, Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            if (!TryAcquire(key, interval))
                return false;

            action();
            return true;
        }

        /// <summary>
        /// 尝试获取指定 key 的执行名额。
        /// 
        /// 在 <paramref name="intervalMilliseconds"/> 时间窗口内：
        /// - 第一次返回 true
        /// - 后续返回 false
        /// </summary>
        /// <param name="key">节流 key</param>
        /// <param name="intervalMilliseconds">节流间隔，单位：毫秒</param>
        /// <returns>
        /// true  表示允许执行；
        /// false 表示当前处于节流窗口内，请求被丢弃。
        /// </returns>
        public static bool TryAcquire(string key, int intervalMilliseconds)
        {
            return TryAcquire(key, TimeSpan.FromMilliseconds(intervalMilliseconds));
        }

        /// <summary>
        /// 使用默认 key 尝试获取执行名额。
        /// 适合原来的单开关全局节流场景。
        /// </summary>
        /// <param name="intervalMilliseconds">节流间隔，单位：毫秒</param>
        /// <returns>
        /// true  表示允许执行；
        /// false 表示当前处于节流窗口内，请求被丢弃。
        /// </returns>
        public static bool TryAcquire(int intervalMilliseconds)
        {
            return TryAcquire(DefaultKey, intervalMilliseconds);
        }

        /// <summary>
        /// 尝试获取指定 key 的执行名额。
        /// 内部使用 Stopwatch，基于单调时钟判断时间窗口。
        /// </summary>
        /// <param name="key">节流 key</param>
        /// <param name="interval">节流间隔</param>
        /// <returns>
        /// true  表示允许执行；
        /// false 表示当前处于节流窗口内，请求被丢弃。
        /// </returns>
        public static bool TryAcquire(string key, TimeSpan interval)
        {
            // Null or empty keys are rejected so that all callers without a key share DefaultKey
            // explicitly.
            if (string.IsNullOrEmpty(key))
                throw new ArgumentException("Throttle key cannot be empty.", "key");

            if (interval < TimeSpan.Zero)
                throw new ArgumentOutOfRangeException("interval");

            // A zero interval always passes and leaves the stored entry untouched.
            if (interval == TimeSpan.Zero)
                return true;

            // Converts the interval to Stopwatch ticks, rounding up so the window is never shorter
            // than requested; at least 1 tick. Example: 1.5 ms at 10,000,000 Hz gives 15,000
            // ticks.
            long intervalTicks = (long)Math.Ceiling(interval.TotalSeconds * Stopwatch.Frequency);
            if (intervalTicks <= 0L)
                intervalTicks = 1L;

            // The timestamp is read before taking the lock, so a call that waited on the lock is
            // judged by its arrival time.
            long now = Stopwatch.GetTimestamp();

            lock (syncRoot)
            {
                ThrottleEntry entry;
                if (entries.TryGetValue(key, out entry))
                {
                    long elapsed = now - entry.Timestamp;

                    // A negative elapsed value (clock anomaly) is treated as expired rather than
                    // blocking forever.
                    if (elapsed >= 0 && elapsed < entry.IntervalTicks)
                        return false;

                    entry.Timestamp = now;
                    // The new window length replaces the old one, so a later call can shorten or
                    // lengthen the window for the key.
                    entry.IntervalTicks = intervalTicks;
                }
                else
                {
                    entries[key] = new ThrottleEntry
                    {
                        Timestamp = now,
                        IntervalTicks = intervalTicks
                    };
                }

                // Pruning runs only on successful acquires, under the same lock.
                CleanupExpiredEntries(now);
                return true;
            }
        }

        /// <summary>
        /// 使用默认 key 尝试获取执行名额。
        /// 使用 TimeSpan 表示节流间隔。
        /// </summary>
        /// <param name="interval">节流间隔</param>
        /// <returns>
        /// true  表示允许执行；
        /// false 表示当前处于节流窗口内，请求被丢弃。
        /// </returns>
        public static bool TryAcquire(TimeSpan interval)
        {
            return TryAcquire(DefaultKey, interval);
        }

        /// <summary>
        /// 清理已经过期且不再需要保留的条目，避免长期运行后字典无限增长。
        /// </summary>
        private static void CleanupExpiredEntries(long now)
        {
            // Cleanup is skipped below 256 keys, so small sets are never pruned and each call
            // stays cheap.
            if (entries.Count < 256)
                return;

            // Keys are collected first because a Dictionary cannot be modified while it is being
            // enumerated.
            var removeKeys = new List<string>();

            foreach (var kv in entries)
            {
                long elapsed = now - kv.Value.Timestamp;
                if (elapsed < 0)
                    continue;

                if (elapsed >= kv.Value.IntervalTicks)
                    removeKeys.Add(kv.Key);
            }

            foreach (var key in removeKeys)
                entries.Remove(key);
        }
    }
}
