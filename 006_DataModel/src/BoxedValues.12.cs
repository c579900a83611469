/*
 * Holds an Array reference as a stack value, returning that same instance from ToObject and
 * reporting whether one is set.
 */
using System;

public partial class BoxedValues
{
    sealed class ArgumentsHolder : NumericValue
    {
        Array array;

        public ArgumentsHolder(Array array)
        {
            this.array = array;
        }

        /// <summary>
        /// Null is accepted, and a non-array value fails the cast.
        /// </summary>
        public override void AssignObject(object value) => array = (Array)value;
        /// <summary>
        /// The clone shares the array rather than copying it.
        /// </summary>
        public override StackValue CloneValue() => new ArgumentsHolder(array);
        public override object ToObject() => this.array;
        public override bool ToBoolean() => array != null;
    }
}
