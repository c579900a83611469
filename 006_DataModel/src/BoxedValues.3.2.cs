/*
 * Numeric conversions go to the inner number, and GetNativeType reports the pointer's target type.
 */
using System;
using System.Reflection;

public partial class BoxedValues
{
    sealed partial class PointerValue : NumericValue
    {
        public override Type GetNativeType() => targetType;

        public override sbyte ToSByte() => inner.ToSByte();

        /// <summary>
        /// Unboxes a System.Reflection.Pointer box into a raw address, with null giving zero, then
        /// stores it as Int32Value or Int64Value depending on process bitness.
        /// </summary>
        static unsafe StackValue CreateFromObject(object boxed)
        {
            IntPtr adress = boxed != null ? new IntPtr(Pointer.Unbox(boxed)) : IntPtr.Zero;
            if (IntPtr.Size == 4)
                return new Int32Value(adress.ToInt32());
            return new Int64Value(adress.ToInt64());
        }

        public override short ToInt16() => inner.ToInt16();
        /// <summary>
        /// The clone is rebuilt from the boxed pointer and target type.
        /// </summary>
        public override StackValue CloneValue() => new PointerValue(boxedPointer, targetType);
        public override ulong ToUInt64() => inner.ToUInt64();
    }
}
