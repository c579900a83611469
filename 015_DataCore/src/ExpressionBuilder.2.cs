using System;
using System.Reflection;

public partial class ExpressionBuilder
{
    private sealed partial class UInt16Value : StackValue
    {
        /// <summary>
        /// Widens the stored ushort into a new Int32Value through ToInt322; every value from 0 to
        /// 65535 fits in an int, so the number is unchanged.
        /// </summary>
        public override ValueBase AsFixedAccessor()
        {
            int value = ToInt322();
            return new Int32Value(value);
        }

        public override int ToInt322()
        {
            return uint16Value;
        }

        public override ushort ToUInt16()
        {
            return uint16Value;
        }

        public override System.Type GetValueType()
        {
            return typeof(ushort);
        }

        /// <summary>
        /// The explicit cast keeps the low 8 bits in an unchecked context, so 200 becomes -56 and
        /// 300 becomes 44.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)uint16Value;
        }

        /// <summary>
        /// Convert.ToUInt16 returns 0 for null, parses strings and throws OverflowException for
        /// values outside 0 to 65535, such as -1 or 70000.
        /// </summary>
        public override void SetValue(object value)
        {
            uint16Value = Convert.ToUInt16(value);
        }

        public override object GetValue()
        {
            return uint16Value;
        }

        /// <summary>
        /// Returns a separate wrapper holding the same number, so a later SetValue on either
        /// instance leaves the other unchanged.
        /// </summary>
        public override StackValue GetElementAccessor()
        {
            return new UInt16Value(uint16Value);
        }

        public override uint ToUInt32()
        {
            return uint16Value;
        }

        /// <summary>
        /// Keeps only the low 8 bits in an unchecked context: 300 (0x12C) becomes 44 (0x2C).
        /// </summary>
        public override byte ToByte()
        {
            return (byte)uint16Value;
        }

        public UInt16Value(ushort value)
        {
            uint16Value = value;
        }
    }

    /// <summary>
    /// Wraps a bool whose integer form is 1 for true and 0 for false; ToInt322 is the one numeric
    /// conversion it overrides, and AsFixedAccessor reuses it.
    /// </summary>
    private sealed class BoolConstant : StackValue
    {
        private bool boolValue;

        public override System.Type GetValueType()
        {
            return typeof(bool);
        }

        public override ValueBase AsFixedAccessor()
        {
            return new Int32Value(ToInt322());
        }

        public override StackValue GetElementAccessor()
        {
            return new BoolConstant(boolValue);
        }

        /// <summary>
        /// Convert.ToBoolean returns false for null, maps any non-zero number to true and parses
        /// "True" or "False" without regard to case; other strings throw FormatException.
        /// </summary>
        public override void SetValue(object value)
        {
            boolValue = Convert.ToBoolean(value);
        }

        public override object GetValue()
        {
            return boolValue;
        }

        public override int ToInt322()
        {
            return boolValue ? 1 : 0;
        }
    }

    /// <summary>
    /// Wraps a char as its UTF-16 code unit; widening conversions return that number from 0 to
    /// 65535 directly, while narrowing ones truncate.
    /// </summary>
    private sealed class CharConstant : StackValue
    {
        private char charValue;

        public override int ToInt322()
        {
            return charValue;
        }

        public override ushort ToUInt16()
        {
            return charValue;
        }

        public override ValueBase AsFixedAccessor()
        {
            return new Int32Value(ToInt322());
        }

        public override sbyte ToSByte()
        {
            return (sbyte)charValue;
        }

        /// <summary>
        /// Convert.ToChar throws InvalidCastException for bool, float, double and decimal inputs
        /// and OverflowException for numbers outside 0 to 65535.
        /// </summary>
        public override void SetValue(object value)
        {
            charValue = Convert.ToChar(value);
        }

        public override byte ToByte()
        {
            return (byte)charValue;
        }

        public override short ToInt16()
        {
            return (short)charValue;
        }

        public override uint ToUInt32()
        {
            return charValue;
        }

        public override System.Type GetValueType()
        {
            return typeof(char);
        }

        public override object GetValue()
        {
            return charValue;
        }

        public override StackValue GetElementAccessor()
        {
            return new CharConstant(charValue);
        }
    }

    /// <summary>
    /// Wraps a byte; every integer conversion except ToSByte returns the value unchanged, because 0
    /// to 255 fits each of those targets.
    /// </summary>
    private sealed class ByteConstant : StackValue
    {
        private byte byteValue;

        public override System.Type GetValueType()
        {
            return typeof(byte);
        }

        public override ValueBase AsFixedAccessor()
        {
            int value = ToInt322();
            return new Int32Value(value);
        }

        public override short ToInt16()
        {
            return byteValue;
        }

        public override void SetValue(object value)
        {
            // Convert.ToByte throws OverflowException for numbers below 0 or above 255 and returns
            // 0 for null.
            byteValue = Convert.ToByte(value);
        }

        public override ushort ToUInt16()
        {
            return byteValue;
        }

        public override StackValue GetElementAccessor()
        {
            return new ByteConstant(byteValue);
        }

        public override int ToInt322()
        {
            return byteValue;
        }

        public override byte ToByte()
        {
            return byteValue;
        }

        public override uint ToUInt32()
        {
            return byteValue;
        }

        public override object GetValue()
        {
            return byteValue;
        }

        /// <summary>
        /// Values 128 to 255 map onto -128 to -1; for example, 255 becomes -1.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)byteValue;
        }

        public ByteConstant(byte value)
        {
            byteValue = value;
        }
    }

    /// <summary>
    /// Wraps an sbyte; signed targets sign-extend, and unsigned targets reinterpret the
    /// two's-complement bits, so -1 reads as 255, 65535 or 4294967295 depending on width.
    /// </summary>
    private sealed class SByteConstant : StackValue
    {
        private sbyte sbyteValue;

        public override System.Type GetValueType()
        {
            return typeof(sbyte);
        }

        public override int ToInt322()
        {
            return sbyteValue;
        }

        public override byte ToByte()
        {
            return (byte)sbyteValue;
        }

        public override short ToInt16()
        {
            return sbyteValue;
        }

        /// <summary>
        /// The value is sign-extended before its bits are reinterpreted: -2 gives 4294967294.
        /// </summary>
        public override uint ToUInt32()
        {
            return (uint)sbyteValue;
        }

        public override void SetValue(object value)
        {
            sbyteValue = Convert.ToSByte(value);
        }

        /// <summary>
        /// The sign survives the widening: -5 yields Int32Value(-5).
        /// </summary>
        public override ValueBase AsFixedAccessor()
        {
            int value = ToInt322();
            return new Int32Value(value);
        }

        public override ushort ToUInt16()
        {
            return (ushort)sbyteValue;
        }

        public override StackValue GetElementAccessor()
        {
            return new SByteConstant(sbyteValue);
        }

        public override sbyte ToSByte()
        {
            return sbyteValue;
        }

        public override object GetValue()
        {
            return sbyteValue;
        }
    }

    /// <summary>
    /// Wraps a uint; conversions to narrower or signed types keep the low bits, so any value above
    /// int.MaxValue turns negative.
    /// </summary>
    private sealed class UInt32Value : StackValue
    {
        private uint uintValue;

        public override object GetValue()
        {
            return uintValue;
        }

        public override void SetValue(object value)
        {
            uintValue = Convert.ToUInt32(value);
        }

        public override byte ToByte()
        {
            return (byte)uintValue;
        }

        public override StackValue GetElementAccessor()
        {
            return new UInt32Value(uintValue);
        }

        public override short ToInt16()
        {
            return (short)uintValue;
        }

        public override ushort ToUInt16()
        {
            return (ushort)uintValue;
        }

        /// <summary>
        /// Goes through ToInt322, so 4294967295 becomes Int32Value(-1) instead of a wider value.
        /// </summary>
        public override ValueBase AsFixedAccessor()
        {
            return new Int32Value(ToInt322());
        }

        public override uint ToUInt32()
        {
            return uintValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)uintValue;
        }

        /// <summary>
        /// The bits are reinterpreted in an unchecked context: 3000000000 becomes -1294967296.
        /// </summary>
        public override int ToInt322()
        {
            return (int)uintValue;
        }
    }

    /// <summary>
    /// Wraps a ulong; unlike the narrower wrappers above, its AsFixedAccessor produces an
    /// Int64Value so that all 64 bits are kept.
    /// </summary>
    private sealed class UInt64Value : StackValue
    {
        private ulong ulongValue;

        public override uint ToUInt32()
        {
            return (uint)ulongValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)ulongValue;
        }

        public override short ToInt16()
        {
            return (short)ulongValue;
        }

        public override ulong ToUInt64()
        {
            return ulongValue;
        }

        /// <summary>
        /// Values up to long.MaxValue are unchanged; larger ones wrap, and ulong.MaxValue becomes
        /// -1.
        /// </summary>
        public override long ToInt642()
        {
            return (long)ulongValue;
        }

        public override StackValue GetElementAccessor()
        {
            return new UInt64Value(ulongValue);
        }

        public override void SetValue(object value)
        {
            ulongValue = Convert.ToUInt64(value);
        }

        /// <summary>
        /// Reinterprets the bits as long through ToInt642, so the Int64Value carries the same
        /// 64-bit pattern as the stored ulong.
        /// </summary>
        public override ValueBase AsFixedAccessor()
        {
            long value = ToInt642();
            return new Int64Value(value);
        }

        public override ushort ToUInt16()
        {
            return (ushort)ulongValue;
        }

        public override object GetValue()
        {
            return ulongValue;
        }

        public override int ToInt322()
        {
            return (int)ulongValue;
        }

        public override byte ToByte()
        {
            return (byte)ulongValue;
        }

        public UInt64Value(ulong value)
        {
            ulongValue = value;
        }
    }

    /// <summary>
    /// Holds an arbitrary object and reports TypeCode.Object; its truth value is whether the
    /// reference is non-null.
    /// </summary>
    private sealed class ConstantValue : ValueBase
    {
        private object objectValue;

        public override System.TypeCode GetTypeCode()
        {
            return System.TypeCode.Object;
        }

        /// <summary>
        /// Compares the operands' GetValue results with == on object, which compares references.
        /// The result is 4 when both are the same reference or both are null, 32 when they differ
        /// and the right one is non-null, and 64 when only the right one is null.
        /// </summary>
        public static StackValue CompareObjects(StackValue left, StackValue right)
        {
            object leftValue = left.GetValue();
            object rightValue = right.GetValue();
            int result;
            if (leftValue == rightValue)
            {
                result = 4;
            }
            else if (rightValue != null)
            {
                result = 32;
            }
            else
            {
                result = 64;
            }

            return new Int32Value(result);
        }

        public override object GetValue()
        {
            return objectValue;
        }

        public override void SetValue(object value)
        {
            objectValue = value;
        }

        public override bool ToBoolean()
        {
            return objectValue != null;
        }

        /// <summary>
        /// The copy shares the same object reference; only the wrapper is new.
        /// </summary>
        public override StackValue GetElementAccessor()
        {
            return new ConstantValue(objectValue);
        }
    }

    private sealed partial class PointerValue : ValueBase
    {
        /// <summary>
        /// Type reported by GetValueType and passed on when SubtractPointers and GetElementAccessor
        /// box or wrap a new pointer.
        /// </summary>
        private System.Type targetType;

        /// <summary>
        /// Cached Int32Value or Int64Value of the address, assigned here only by SetValue; every
        /// numeric conversion delegates to it.
        /// </summary>
        private StackValue innerValue;

        /// <summary>
        /// Boxed System.Reflection.Pointer returned by GetValue; ToPointerValue treats null as
        /// address zero and ToBoolean treats it as false.
        /// </summary>
        private object pointerObject;

        public override unsafe void* ToPointer2()
        {
            return Pointer.Unbox(pointerObject);
        }

        /// <summary>
        /// Takes whichever operand is a PointerValue, casting right when left is not, and branches
        /// on its TypeCode, which reflects only the process pointer size. The result is 4 when the
        /// operands are equal, 32 when left is smaller and 64 when left is larger. For example, bit
        /// patterns 0xFFFFFFFF and 1 compare as -1 &lt; 1 when signed (32) but as 4294967295 &gt; 1
        /// when unsigned (64).
        /// </summary>
        public static StackValue CompareValues(StackValue left, StackValue right, bool isUnsigned)
        {
            PointerValue pointer = left is PointerValue ? (PointerValue)left : (PointerValue)right;
            int result;
            if (pointer.GetTypeCode() == System.TypeCode.UInt32)
            {
                if (isUnsigned)
                {
                    uint leftValue = left.ToUInt32();
                    uint rightValue = right.ToUInt32();
                    result = leftValue == rightValue ? 4 : (leftValue <= rightValue ? 32 : 64);
                }
                else
                {
                    int leftValue = left.ToInt322();
                    int rightValue = right.ToInt322();
                    result = leftValue == rightValue ? 4 : (leftValue <= rightValue ? 32 : 64);
                }
            }
            else if (isUnsigned)
            {
                ulong leftValue = left.ToUInt64();
                ulong rightValue = right.ToUInt64();
                result = leftValue == rightValue ? 4 : (leftValue <= rightValue ? 32 : 64);
            }
            else
            {
                long leftValue = left.ToInt642();
                long rightValue = right.ToInt642();
                result = leftValue == rightValue ? 4 : (leftValue <= rightValue ? 32 : 64);
            }

            return new Int32Value(result);
        }

        /// <summary>
        /// Copies the boxed pointer reference and its type into a new wrapper.
        /// </summary>
        public override StackValue GetElementAccessor()
        {
            return new PointerValue(pointerObject, targetType);
        }

        public override float ToSingle()
        {
            return innerValue.ToSingle();
        }

        public override UIntPtr ToNativeUnsigned()
        {
            return innerValue.ToNativeUnsigned();
        }

        public override System.Type GetValueType()
        {
            return targetType;
        }

        public override double ToDouble()
        {
            return innerValue.ToDouble();
        }

        public override object ConvertTo(System.Type type, bool useSigned)
        {
            return innerValue.ConvertTo(type, useSigned);
        }

        public override uint ToUInt32()
        {
            return innerValue.ToUInt32();
        }

        public override byte ToByte()
        {
            return innerValue.ToByte();
        }

        public override long ToInt642()
        {
            return innerValue.ToInt642();
        }

        public override ulong ToUInt64()
        {
            return innerValue.ToUInt64();
        }

        /// <summary>
        /// Tests whether a boxed object is stored, not the address value it holds.
        /// </summary>
        public override bool ToBoolean()
        {
            return pointerObject != null;
        }

        public override sbyte ToSByte()
        {
            return innerValue.ToSByte();
        }

        public override System.TypeCode GetTypeCode()
        {
            // Depends only on IntPtr.Size: UInt32 in a 4-byte pointer process and UInt64
            // otherwise. CompareValues and SubtractPointers choose their operand width from this.
            return IntPtr.Size == 4 ? System.TypeCode.UInt32 : System.TypeCode.UInt64;
        }

        public override short ToInt16()
        {
            return innerValue.ToInt16();
        }

        /// <summary>
        /// Subtracts the operands as integers of pointer width and boxes the difference as a new
        /// pointer of the PointerValue operand's type; for example, 0x1010 minus 0x1000 gives a
        /// pointer at address 16. With checkOverflow set, an unsigned subtraction whose right
        /// operand exceeds the left throws OverflowException. Without it, 5 minus 10 wraps to
        /// 4294967291 in the 32-bit branch before the cast to int.
        /// </summary>
        public static unsafe StackValue SubtractPointers(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            PointerValue pointer = left is PointerValue ? (PointerValue)left : (PointerValue)right;
            IntPtr address;
            if (pointer.GetTypeCode() == System.TypeCode.UInt32)
            {
                int difference;
                if (isUnsigned)
                {
                    uint leftValue = left.ToUInt32();
                    uint rightValue = right.ToUInt32();
                    difference = (int)(checkOverflow ? checked(leftValue - rightValue) : unchecked(leftValue - rightValue));
                }
                else
                {
                    int leftValue = left.ToInt322();
                    int rightValue = right.ToInt322();
                    difference = checkOverflow ? checked(leftValue - rightValue) : unchecked(leftValue - rightValue);
                }

                address = new IntPtr(difference);
            }
            else
            {
                long difference;
                if (isUnsigned)
                {
                    ulong leftValue = left.ToUInt64();
                    ulong rightValue = right.ToUInt64();
                    difference = (long)(checkOverflow ? checked(leftValue - rightValue) : unchecked(leftValue - rightValue));
                }
                else
                {
                    long leftValue = left.ToInt642();
                    long rightValue = right.ToInt642();
                    difference = checkOverflow ? checked(leftValue - rightValue) : unchecked(leftValue - rightValue);
                }

                // Reached only when IntPtr.Size is not 4, so new IntPtr(long) can hold the full
                // 64-bit difference.
                address = new IntPtr(difference);
            }

            void* newPointer = address.ToPointer();
            // Pointer.Box needs a pointer Type; the result takes the same targetType as the
            // pointer operand.
            object boxed = Pointer.Box(newPointer, pointer.GetValueType());
            return new PointerValue(boxed, pointer.GetValueType());
        }

        public override object GetValue()
        {
            return pointerObject;
        }

        public override int ToInt322()
        {
            return innerValue.ToInt322();
        }

        public override ushort ToUInt16()
        {
            return innerValue.ToUInt16();
        }

        /// <summary>
        /// Keeps pointerObject and innerValue in step, so each later numeric conversion reads the
        /// address cached here.
        /// </summary>
        public override void SetValue(object value)
        {
            pointerObject = value;
            innerValue = ToPointerValue(value);
        }

        /// <summary>
        /// A null value maps to address zero. With a 4-byte IntPtr the address becomes an
        /// Int32Value through ToInt32, otherwise an Int64Value through ToInt64; a pointer at 0x20
        /// becomes Int32Value(32) in a 32-bit process.
        /// </summary>
        private static unsafe StackValue ToPointerValue(object value)
        {
            IntPtr address = value != null ? new IntPtr(Pointer.Unbox(value)) : IntPtr.Zero;
            if (IntPtr.Size == 4)
            {
                return new Int32Value(address.ToInt32());
            }

            return new Int64Value(address.ToInt64());
        }

        public override IntPtr ToNativeInt()
        {
            return innerValue.ToNativeInt();
        }
    }
}
