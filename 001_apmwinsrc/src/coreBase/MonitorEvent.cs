/*
 * Base of recorded events: the constructor stamps the creation time as UTC Unix milliseconds and
 * stores the subclass's getTitle result in title.
 */
using System;

namespace apm_win.src.coreBase
{
    public abstract class MonitorEvent
    {
        public string title;

        public MonitorEvent()
        {
            timestamp = (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
            title = getTitle();
        }

        public long timestamp;

        public bool isJavaCrashed;

        public bool isNativeCrashed;

        protected abstract string getTitle();
    }
}
