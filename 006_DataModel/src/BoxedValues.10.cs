/*
 * Wraps a native signed pointer-sized address. The raw IntPtr answers address, pointer, truth and
 * boxing queries, while a signed number built from it handles every numeric conversion and type
 * code. AssignObject unboxes the new address and rebuilds that number, so the two fields stay in
 * step.
 */
using System;

public partial class BoxedValues
{
    sealed partial class IntPtrValue : NumericValue
    {
        StackValue inner;
        IntPtr address;

        public override IntPtr GetAddress() => address;
        /// <summary>
        /// Any non-zero address counts as true.
        /// </summary>
        public override bool ToBoolean() => address != IntPtr.Zero;

        public override void AssignObject(object value)
        {
            address = (IntPtr)value;
            inner = CreateFromIntPtr(address);
        }

        /// <summary>
        /// The number's width follows the process: a 4-byte IntPtr fits ToInt32, otherwise the full
        /// 64-bit value is kept.
        /// </summary>
        static StackValue CreateFromIntPtr(IntPtr adress)
        {
            if (IntPtr.Size == 4)
                return new Int32Value(adress.ToInt32());
            long adress64 = adress.ToInt64();
            return new Int64Value(adress64);
        }

        public override byte ToByte() => inner.ToByte();
        public override ulong ToUInt64() => inner.ToUInt64();
        public override object ConvertTo(Type type, bool ptr) => inner.ConvertTo(type, ptr);
        public override UIntPtr ReadUIntPtr() => inner.ReadUIntPtr();
        public override ushort ToUInt16() => inner.ToUInt16();
        public override float ToSingle() => inner.ToSingle();
        public override uint ToUInt32() => inner.ToUInt32();
        public override short ToInt16() => inner.ToInt16();
        public override int ToInt322() => inner.ToInt322();
        public override long ToInt642() => inner.ToInt642();
        public override sbyte ToSByte() => inner.ToSByte();
        public override double ToDouble() => inner.ToDouble();
        /// <summary>
        /// Returns the boxed IntPtr itself rather than the numeric copy.
        /// </summary>
        public override object ToObject() => address;
        public override TypeCode GetTypeCode() => inner.GetTypeCode();
        public override unsafe void* ToPointer2() => address.ToPointer();
        public override StackValue CloneValue() => new IntPtrValue(address);
    }
}
