/*
 * Contract for the pluggable transport that fetches settings from a URL. It reports back the
 * response and the channel it came through.
 */
using System;

namespace setting
{
    public interface RequestService
    {
        /// <summary>
        /// isRetry is true when SettingsManager calls a second time after a failed first attempt.
        /// </summary>
        void request(string url, bool isRetry, Action<SettingResponse, SettingChannel> callback);
    }

    public enum SettingChannel
    {
        http,
        zaldato
    }
}
