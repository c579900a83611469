using System;

namespace Zaldato.CommonHelper.Collections
{
    /// <summary>
    /// Event data of two values.
    /// </summary>
    public class EventArg<T1, T2> : EventArgs
    {
        public EventArg(T1 arg1, T2 arg2)
        {
            Arg1 = arg1;
            Arg2 = arg2;
        }

        public T1 Arg1 { get; private set; }

        public T2 Arg2 { get; private set; }
    }
}
