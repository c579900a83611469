/*
 * Keeps two values linked. The second is the primary one, answering reads, type and truth, and
 * each assignment is copied into the first, so the first mirrors what the second holds after any
 * conversion.
 */
using System;

public partial class BoxedValues
{
    sealed class PairNode : ValueNodeBase
    {
        StackValue first;
        StackValue second;

        /// <summary>
        /// Parameters take second before first.
        /// </summary>
        public PairNode(StackValue second, StackValue first)
        {
            this.second = second;
            this.first = first;
        }

        public override StackValue CloneValue() => new PairNode(second, first);
        public override Type GetNativeType() => second.GetNativeType();
        /// <summary>
        /// Only the second value is checked for null.
        /// </summary>
        public override bool ToBoolean() => second != null;

        public override void AssignObject(object value)
        {
            // The second value is written first, and its read-back (possibly converted) value is
            // what the first receives.
            second.AssignObject(value);
            first.AssignObject(second.ToObject());
        }

        public override object ToObject() => second.ToObject();
    }
}
