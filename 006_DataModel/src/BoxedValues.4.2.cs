/*
 * Wraps a native unsigned pointer-sized address. The raw UIntPtr serves truth, boxing, pointer and
 * ReadUIntPtr queries, while a signed number built from it by AssignObject serves the numeric
 * conversions and GetAddress.
 */
using System;

public partial class BoxedValues
{
    sealed partial class PointerValue2 : NumericValue
    {
        StackValue inner;
        UIntPtr address;

        /// <summary>
        /// In the default unchecked context, the unsigned value is reinterpreted bit for bit as
        /// signed. For example, on a 4-byte process 0x80000000 becomes int.MinValue, and on 64-bit
        /// the ulong is reinterpreted as long in the same way.
        /// </summary>
        static StackValue CreateFromUIntPtr(UIntPtr adress)
        {
            if (IntPtr.Size == 4)
                return new Int32Value((int)adress.ToUInt32());
            ulong adress64 = adress.ToUInt64();
            return new Int64Value((long)adress64);
        }

        public override bool ToBoolean() => address != UIntPtr.Zero;
        public override sbyte ToSByte() => inner.ToSByte();
        public override short ToInt16() => inner.ToInt16();
        public override int ToInt322() => inner.ToInt322();
        public override long ToInt642() => inner.ToInt642();

        public override byte ToByte() => inner.ToByte();
        public override ushort ToUInt16() => inner.ToUInt16();
        public override ulong ToUInt64() => inner.ToUInt64();

        public override double ToDouble() => inner.ToDouble();
        /// <summary>
        /// The address comes from the signed number, not from the raw UIntPtr.
        /// </summary>
        public override IntPtr GetAddress() => inner.GetAddress();
        public override UIntPtr ReadUIntPtr() => address;
        /// <summary>
        /// Returns the boxed UIntPtr rather than its numeric copy.
        /// </summary>
        public override object ToObject() => address;
        public override void AssignObject(object value)
        {
            address = (UIntPtr)value;
            inner = CreateFromUIntPtr(address);
        }
        public override object ConvertTo(Type type, bool ptr) => inner.ConvertTo(type, ptr);
        public override unsafe void* ToPointer2() => address.ToPointer();
    }
}
