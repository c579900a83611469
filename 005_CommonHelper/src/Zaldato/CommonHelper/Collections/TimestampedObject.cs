using System;

namespace Zaldato.CommonHelper.Collections
{
    /// <summary>
    /// A value together with the local time it was wrapped.
    /// </summary>
    public class TimestampedObject<T>
    {
        public TimestampedObject(T value)
        {
            Value = value;
            Timestamp = DateTime.Now;
        }

        public DateTime Timestamp { get; private set; }

        public T Value { get; private set; }
    }
}
