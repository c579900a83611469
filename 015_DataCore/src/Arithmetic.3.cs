/*
 * Nested value holders of Arithmetic that store one primitive (char, byte, sbyte, uint or ulong),
 * an arbitrary object, or a boxed unmanaged pointer, and convert it to other widths on request.
 * Integer holders narrow by casting and widen implicitly. AsReference turns a holder into an
 * IntValue, or a LongValue for ulong, so arithmetic can run on a common width. Copy returns a
 * fresh holder with the same value, and SetValue replaces the held value through System.Convert.
 * BoxedPointerAccessor keeps a boxed Pointer together with an integer holder for its address, and
 * its static Compare and Add pick 32- or 64-bit math from the pointer operand's type code.
 */
using System;
using System.Reflection;

public partial class Arithmetic
{
    private sealed partial class CharValue : StackValue
    {
        public override byte ToByte()
        {
            return (byte)charValue;
        }
        public override StackValue Copy()
        {
            return new CharValue(charValue);
        }
        /// <summary>
        /// System.Convert needs a string of exactly one character, and integers outside 0..65535
        /// make it throw OverflowException.
        /// </summary>
        public override void SetValue(object value)
        {
            charValue = System.Convert.ToChar(value);
        }
        public override int ToInt322()
        {
            return charValue;
        }
        public override short ToInt16()
        {
            return (short)charValue;
        }
        /// <summary>
        /// Widens through ToInt322, so the code unit is zero-extended; 'A' becomes an IntValue of
        /// 65.
        /// </summary>
        public override ConvertibleValue AsReference()
        {
            return new IntValue(ToInt322());
        }
        public override ushort ToUInt16()
        {
            return charValue;
        }
        public override Type GetClrType()
        {
            return typeof(char);
        }
        public override object GetValue()
        {
            return charValue;
        }
        public override uint ToUInt32()
        {
            return charValue;
        }
        /// <summary>
        /// Code units of 0x80 and above wrap negative, e.g. 0xFF gives -1.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)charValue;
        }
    }
    private sealed partial class ByteValue : StackValue
    {
        private byte byteValue;
        /// <summary>
        /// Out-of-range input such as 300 or -1 makes Convert throw OverflowException, and the old
        /// value stays because the assignment never runs.
        /// </summary>
        public override void SetValue(object value)
        {
            byteValue = System.Convert.ToByte(value);
        }
        public override byte ToByte()
        {
            return byteValue;
        }
        public override ushort ToUInt16()
        {
            return byteValue;
        }
        /// <summary>
        /// The copy holds its own byte, so SetValue on it leaves this holder unchanged.
        /// </summary>
        public override StackValue Copy()
        {
            byte value = byteValue;
            return new ByteValue(value);
        }
        public override object GetValue()
        {
            return byteValue;
        }
        public override ConvertibleValue AsReference()
        {
            return new IntValue(ToInt322());
        }
        public override short ToInt16()
        {
            return byteValue;
        }
        /// <summary>
        /// Values 128..255 reinterpret as negative, e.g. 200 gives -56.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)byteValue;
        }
        public override int ToInt322()
        {
            return byteValue;
        }
        public override uint ToUInt32()
        {
            return byteValue;
        }
    }
    private sealed class SByteValue : StackValue
    {
        private sbyte sbyteValue;
        public override ConvertibleValue AsReference()
        {
            return new IntValue(ToInt322());
        }
        public override StackValue Copy()
        {
            sbyte value = sbyteValue;
            return new SByteValue(value);
        }
        /// <summary>
        /// Sign-extends first, so -1 becomes 4294967295 and -128 becomes 4294967168.
        /// </summary>
        public override uint ToUInt32()
        {
            return (uint)sbyteValue;
        }
        /// <summary>
        /// Keeps the low 8 bits of the two's-complement pattern, so -1 becomes 255.
        /// </summary>
        public override byte ToByte()
        {
            return (byte)sbyteValue;
        }
        /// <summary>
        /// -1 becomes 65535 for the same reason.
        /// </summary>
        public override ushort ToUInt16()
        {
            return (ushort)sbyteValue;
        }
        public override object GetValue()
        {
            return sbyteValue;
        }
        public override void SetValue(object value)
        {
            sbyteValue = System.Convert.ToSByte(value);
        }
        public override sbyte ToSByte()
        {
            return sbyteValue;
        }
        public override int ToInt322()
        {
            return sbyteValue;
        }
        public override short ToInt16()
        {
            return sbyteValue;
        }
        public SByteValue(sbyte value)
        {
            sbyteValue = value;
        }
    }
    private sealed class UIntValue : StackValue
    {
        private uint uintValue;
        public override byte ToByte()
        {
            return (byte)uintValue;
        }
        /// <summary>
        /// Because this goes through ToInt322, values above int.MaxValue reach the IntValue as
        /// negatives.
        /// </summary>
        public override ConvertibleValue AsReference()
        {
            return new IntValue(ToInt322());
        }
        public override object GetValue()
        {
            return uintValue;
        }
        /// <summary>
        /// Reinterprets the bit pattern: 0x80000000 becomes int.MinValue and 4294967295 becomes -1.
        /// </summary>
        public override int ToInt322()
        {
            return (int)uintValue;
        }
        public override void SetValue(object value)
        {
            uintValue = System.Convert.ToUInt32(value);
        }
        public override StackValue Copy()
        {
            uint value = uintValue;
            return new UIntValue(value);
        }
        public override short ToInt16()
        {
            return (short)uintValue;
        }
        public override ushort ToUInt16()
        {
            return (ushort)uintValue;
        }
        public override uint ToUInt32()
        {
            return uintValue;
        }
        public override sbyte ToSByte()
        {
            return (sbyte)uintValue;
        }
        public UIntValue(uint value)
        {
            uintValue = value;
        }
    }
    private sealed class ULongValue : StackValue
    {
        private ulong ulongValue;
        public override object GetValue()
        {
            return ulongValue;
        }
        /// <summary>
        /// Keeps the low 32 bits, e.g. 0x1_0000_0005 gives 5.
        /// </summary>
        public override int ToInt322()
        {
            return (int)ulongValue;
        }
        public override void SetValue(object value)
        {
            ulongValue = System.Convert.ToUInt64(value);
        }
        public override uint ToUInt32()
        {
            return (uint)ulongValue;
        }
        public override ulong ToUInt64()
        {
            return ulongValue;
        }
        /// <summary>
        /// Values above long.MaxValue come out negative, e.g. ulong.MaxValue gives -1.
        /// </summary>
        public override long ToInt642()
        {
            return (long)ulongValue;
        }
        public override byte ToByte()
        {
            return (byte)ulongValue;
        }
        public override StackValue Copy()
        {
            ulong value = ulongValue;
            return new ULongValue(value);
        }
        /// <summary>
        /// Goes through ToInt642, so ulong.MaxValue becomes a LongValue of -1.
        /// </summary>
        public override ConvertibleValue AsReference()
        {
            return new LongValue(ToInt642());
        }
        public override short ToInt16()
        {
            return (short)ulongValue;
        }
        public override ushort ToUInt16()
        {
            return (ushort)ulongValue;
        }
        public override sbyte ToSByte()
        {
            return (sbyte)ulongValue;
        }
        public ULongValue(ulong value)
        {
            ulongValue = value;
        }
    }
    /// <summary>
    /// Holds any object reference; its truth test and comparison look only at reference identity
    /// and nullness, never at the object's contents.
    /// </summary>
    private sealed class ExceptionWrapper : ConvertibleValue
    {
        private object objectValue;
        public override void SetValue(object value)
        {
            objectValue = value;
        }
        public override StackValue Copy()
        {
            object value = objectValue;
            return new ExceptionWrapper(value);
        }
        public override bool IsTrue()
        {
            return objectValue != null;
        }
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }
        public override object GetValue()
        {
            return objectValue;
        }
        public override Type GetClrType()
        {
            return typeof(object);
        }
        /// <summary>
        /// Uses reference equality on what GetValue returns, so two separate boxes of equal numbers
        /// count as unequal. The same reference, or both null, gives 8. Otherwise the result is 2
        /// when right is null and 64 in every other case, so two distinct non-null objects give 64
        /// whichever is passed first.
        /// </summary>
        public static StackValue CompareObjects(StackValue left, StackValue right)
        {
            object leftValue = left.GetValue();
            object rightValue = right.GetValue();
            int result;
            if (leftValue != rightValue)
            {
                result = ((rightValue == null) ? 2 : 64);
            }
            else
            {
                result = 8;
            }
            return new IntValue(result);
        }
        public ExceptionWrapper(object value)
        {
            objectValue = value;
        }
    }
    private sealed partial class BoxedPointerAccessor : ConvertibleValue
    {
        /// <summary>
        /// Integer holder for the pointer's address, rebuilt by SetValue; the numeric conversions
        /// and IsTrue all delegate to it.
        /// </summary>
        private StackValue innerAccessor;
        private Type valueType;
        /// <summary>
        /// The Pointer box itself; ToPointer2 unboxes this rather than reading the address holder.
        /// </summary>
        private object boxedValue;
        public override short ToInt16()
        {
            return innerAccessor.ToInt16();
        }
        public override object ConvertTo(Type type, bool flag)
        {
            return innerAccessor.ConvertTo(type, flag);
        }
        public override bool IsTrue()
        {
            // This tests the address. A null value maps to address zero, so both a null value
            // and a boxed zero pointer count as false.
            return innerAccessor.ToIntPtr() != IntPtr.Zero;
        }
        public override uint ToUInt32()
        {
            return innerAccessor.ToUInt32();
        }
        public override int ToInt322()
        {
            return innerAccessor.ToInt322();
        }
        public override IntPtr ToIntPtr()
        {
            return innerAccessor.ToIntPtr();
        }
        /// <summary>
        /// At least one operand must be a BoxedPointerAccessor, otherwise the cast on right throws
        /// InvalidCastException. That operand's type code selects 32-bit comparison for UInt32 and
        /// 64-bit for anything else; the other operand is read through its own conversions. The
        /// result is 8 when equal, 64 when left is smaller, and 2 when left is larger.
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
        {
            System.TypeCode typeCode = ((left is BoxedPointerAccessor) ? (BoxedPointerAccessor)left : (BoxedPointerAccessor)right).GetTypeCode();
            int result;
            if (typeCode == TypeCode.UInt32)
            {
                // Signedness changes the order: left 0xFFFFFFFF against right 1 gives 2 unsigned
                // but 64 signed, where left reads as -1.
                if (isUnsigned)
                {
                    uint leftValue = left.ToUInt32();
                    uint rightValue = right.ToUInt32();
                    result = ((leftValue == rightValue) ? 8 : ((leftValue <= rightValue) ? 64 : 2));
                }
                else
                {
                    int leftValue = left.ToInt322();
                    int rightValue = right.ToInt322();
                    result = ((leftValue == rightValue) ? 8 : ((leftValue <= rightValue) ? 64 : 2));
                }
            }
            else
            {
                bool flag = isUnsigned;
                if (flag)
                {
                    ulong leftValue = left.ToUInt64();
                    ulong rightValue = right.ToUInt64();
                    result = ((leftValue == rightValue) ? 8 : ((leftValue <= rightValue) ? 64 : 2));
                }
                else
                {
                    long leftValue = left.ToInt642();
                    long rightValue = right.ToInt642();
                    result = ((leftValue == rightValue) ? 8 : ((leftValue <= rightValue) ? 64 : 2));
                }
            }
            return new IntValue(result);
        }
        /// <summary>
        /// Both fields are replaced together, so ToPointer2 and the integer conversions keep
        /// describing the same address.
        /// </summary>
        public override void SetValue(object value)
        {
            boxedValue = value;
            innerAccessor = FromObject(value);
        }
        public override long ToInt642()
        {
            return innerAccessor.ToInt642();
        }
        /// <summary>
        /// Pointer.Unbox extracts the raw address from a System.Reflection.Pointer box and throws
        /// ArgumentException for any other type, so null is mapped to address zero before the call.
        /// The holder width follows the process: IntValue when IntPtr.Size is 4, LongValue
        /// otherwise.
        /// </summary>
        private static unsafe StackValue FromObject(object value)
        {
            IntPtr pointer = (value == null) ? IntPtr.Zero : new IntPtr(Pointer.Unbox(value));
            if (IntPtr.Size == 4)
            {
                return new IntValue(pointer.ToInt32());
            }
            return new LongValue(pointer.ToInt64());
        }
        public override ushort ToUInt16()
        {
            return innerAccessor.ToUInt16();
        }
        public override byte ToByte()
        {
            return innerAccessor.ToByte();
        }
        /// <summary>
        /// Adds the operands as addresses or offsets, with at least one of them a
        /// BoxedPointerAccessor, and returns a new boxed pointer of that operand's CLR type. The
        /// type code picks 32- or 64-bit width, as in Compare.
        /// </summary>
        public static unsafe StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            BoxedPointerAccessor pointerValue = (left as BoxedPointerAccessor) ?? (BoxedPointerAccessor)right;
            switch (pointerValue.GetTypeCode())
            {
                default:
                    {
                        long sum;
                        if (isUnsigned)
                        {
                            ulong leftValue = left.ToUInt64();
                            ulong rightValue = right.ToUInt64();
                            // With checkOverflow, a carry past 64 bits throws OverflowException;
                            // without it the sum wraps, e.g. ulong.MaxValue + 2 gives 1. The
                            // unsigned result is then reinterpreted as long.
                            ulong unsignedSum = ((!checkOverflow) ? (leftValue + rightValue) : checked(leftValue + rightValue));
                            sum = (long)unsignedSum;
                        }
                        else
                        {
                            long leftValue = left.ToInt642();
                            long rightValue = right.ToInt642();
                            long signedSum = ((!checkOverflow) ? (leftValue + rightValue) : checked(leftValue + rightValue));
                            sum = signedSum;
                        }
                        // On a 32-bit process the IntPtr(long) constructor throws
                        // OverflowException when the sum does not fit in 32 bits.
                        void* value = new IntPtr(sum).ToPointer();
                        return new BoxedPointerAccessor(Pointer.Box(value, pointerValue.GetClrType()), pointerValue.GetClrType());
                    }
                case TypeCode.UInt32:
                    {
                        int sum;
                        if (isUnsigned)
                        {
                            uint leftValue = left.ToUInt32();
                            uint rightValue = right.ToUInt32();
                            // Here 0xFFFFFFFF + 1 throws when checked and yields 0 otherwise; the
                            // uint sum is then stored as int.
                            sum = (int)((!checkOverflow) ? (leftValue + rightValue) : checked(leftValue + rightValue));
                        }
                        else
                        {
                            int leftValue = left.ToInt322();
                            int rightValue = right.ToInt322();
                            sum = ((!checkOverflow) ? (leftValue + rightValue) : checked(leftValue + rightValue));
                        }
                        void* value2 = new IntPtr(sum).ToPointer();
                        return new BoxedPointerAccessor(Pointer.Box(value2, pointerValue.GetClrType()), pointerValue.GetClrType());
                    }
            }
        }
        public override sbyte ToSByte()
        {
            return innerAccessor.ToSByte();
        }
        /// <summary>
        /// Reads the stored Pointer box directly, so a null value makes Pointer.Unbox throw here,
        /// while IsTrue simply reads address zero from the holder.
        /// </summary>
        public override unsafe void* ToPointer2()
        {
            return Pointer.Unbox(boxedValue);
        }
        public override float ToSingle()
        {
            return innerAccessor.ToSingle();
        }
    }
}
