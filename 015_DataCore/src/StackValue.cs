/*
 * Integer values for a stack-based arithmetic evaluator, with static operators that compute
 * results on them. StackValue supplies default conversions built on GetValue; ConvertibleValue
 * reports TypeCode.Empty and returns itself from AsReference; IntValue and LongValue each hold one
 * 32-bit or 64-bit integer. Each static operator reads its operands through the To* conversions,
 * computes, and returns a new value object without changing either operand. An isUnsigned flag
 * makes the same bits be read as uint or ulong, and checkOverflow switches to checked arithmetic,
 * which throws OverflowException instead of wrapping.
 */
using System;

public partial class Arithmetic
{
    private abstract partial class StackValue
    {
        /// <summary>
        /// Convert.ToChar throws OverflowException for values outside 0–65535, so subclasses that
        /// want truncation override this.
        /// </summary>
        public virtual char ToChar()
        {
            return Convert.ToChar(GetValue());
        }

        /// <summary>
        /// Throws InvalidOperationException unless a subclass overrides it.
        /// </summary>
        public virtual object ConvertTo(Type type, bool flag)
        {
            throw new InvalidOperationException();
        }

        public virtual float ToSingle()
        {
            return Convert.ToSingle(GetValue());
        }
    }

    private abstract class ConvertibleValue : StackValue
    {
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Empty;
        }

        /// <summary>
        /// Protected, so only derived value types can be constructed.
        /// </summary>
        protected ConvertibleValue()
        {
        }

        public override ConvertibleValue AsReference()
        {
            return this;
        }
    }

    private sealed partial class IntValue : ConvertibleValue
    {
        /// <summary>
        /// The one mutable field, replaced only by SetValue.
        /// </summary>
        private int value;

        /// <summary>
        /// The uint cast keeps the bit pattern, so -1 becomes 0xFFFFFFFF rather than a
        /// sign-extended pointer.
        /// </summary>
        public override nuint ToNUInt()
        {
            return new UIntPtr((uint)value);
        }

        /// <summary>
        /// Returns a separate instance, so a later SetValue on either object does not affect the
        /// other.
        /// </summary>
        public override StackValue Copy()
        {
            return new IntValue(value);
        }

        /// <summary>
        /// Returns an IntValue of 8 when the operands are equal, 64 when the first is smaller
        /// (equality was already ruled out), and 2 when it is larger. The flag decides the
        /// ordering: for -1 and 1, unsigned reads -1 as 4294967295 and gives 2, while signed gives
        /// 64.
        /// </summary>
        public static StackValue Select(StackValue left, StackValue right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint first = left.ToUInt32();
                uint second = right.ToUInt32();
                if (first == second)
                {
                    result = 8;
                }
                else if (first <= second)
                {
                    result = 64;
                }
                else
                {
                    result = 2;
                }
            }
            else
            {
                int first = left.ToInt322();
                int second = right.ToInt322();
                if (first == second)
                {
                    result = 8;
                }
                else if (first <= second)
                {
                    result = 64;
                }
                else
                {
                    result = 2;
                }
            }
            return new IntValue(result);
        }

        public override nint ToNInt()
        {
            return new IntPtr(value);
        }

        public static StackValue Xor(StackValue left, StackValue right)
        {
            return new IntValue(left.ToInt322() ^ right.ToInt322());
        }

        public override int ToInt322()
        {
            return value;
        }

        public static StackValue Negate(StackValue operand)
        {
            return new IntValue(-operand.ToInt322());
        }

        /// <summary>
        /// Zero-extends through uint, so -1 gives 4294967295, not ulong.MaxValue.
        /// </summary>
        public override ulong ToUInt64()
        {
            return (uint)value;
        }

        public override ushort ToUInt16()
        {
            return (ushort)value;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)value;
        }

        /// <summary>
        /// Convert.ToInt32 throws for values outside the int range and rounds fractional inputs to
        /// the nearest even integer, so 2.5 becomes 2.
        /// </summary>
        public override void SetValue(object newValue)
        {
            value = Convert.ToInt32(newValue);
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException in both branches.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                // The unsigned quotient is stored as its int bit pattern: 0xFFFFFFFF / 1 is kept
                // as -1.
                result = (int)(left.ToUInt32() / right.ToUInt32());
            }
            else
            {
                result = left.ToInt322() / right.ToInt322();
            }
            return new IntValue(result);
        }

        public override uint ToUInt32()
        {
            return (uint)value;
        }

        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint first = left.ToUInt32();
                uint second = right.ToUInt32();
                // Checked, 4294967295 + 1 throws OverflowException; unchecked, it wraps to 0.
                uint sum = checkOverflow ? checked(first + second) : first + second;
                result = (int)sum;
            }
            else
            {
                int first = left.ToInt322();
                int second = right.ToInt322();
                result = checkOverflow ? checked(first + second) : first + second;
            }
            return new IntValue(result);
        }

        /// <summary>
        /// The count is masked to its low five bits, so a count of 33 shifts by 1.
        /// </summary>
        public static StackValue ShiftRight(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                // Unsigned shifts in zeros: -8 >> 1 gives 0x7FFFFFFC here, but -4 on the signed
                // path.
                uint shifted = left.ToUInt32();
                int count = right.ToInt322() & 31;
                return new IntValue((int)(shifted >> count));
            }
            return new IntValue(left.ToInt322() >> (right.ToInt322() & 31));
        }

        /// <summary>
        /// Same structure as Add; the unsigned product is stored as its int bit pattern.
        /// </summary>
        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint first = left.ToUInt32();
                uint second = right.ToUInt32();
                uint product = checkOverflow ? checked(first * second) : first * second;
                result = (int)product;
            }
            else
            {
                int first = left.ToInt322();
                int second = right.ToInt322();
                result = checkOverflow ? checked(first * second) : first * second;
            }
            return new IntValue(result);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int32;
        }

        public override object GetValue()
        {
            return value;
        }

        public static StackValue OnesComplement(StackValue operand)
        {
            return new IntValue(~operand.ToInt322());
        }

        public static StackValue Or(StackValue left, StackValue right)
        {
            return new IntValue(left.ToInt322() | right.ToInt322());
        }

        public override byte ToByte()
        {
            return (byte)value;
        }

        public override short ToInt16()
        {
            return (short)value;
        }

        /// <summary>
        /// An unsigned 0 - 1 throws when checked and wraps to 0xFFFFFFFF (stored as -1) otherwise.
        /// </summary>
        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint first = left.ToUInt32();
                uint second = right.ToUInt32();
                uint difference = checkOverflow ? checked(first - second) : first - second;
                result = (int)difference;
            }
            else
            {
                int first = left.ToInt322();
                int second = right.ToInt322();
                result = checkOverflow ? checked(first - second) : first - second;
            }
            return new IntValue(result);
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException; the signed result keeps the dividend's
        /// sign, so -7 % 2 is -1.
        /// </summary>
        public static StackValue Remainder(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint first = left.ToUInt32();
                uint second = right.ToUInt32();
                return new IntValue((int)(first % second));
            }
            return new IntValue(left.ToInt322() % right.ToInt322());
        }

        public static StackValue And(StackValue left, StackValue right)
        {
            return new IntValue(left.ToInt322() & right.ToInt322());
        }

        /// <summary>
        /// No unsigned flag, since a left shift gives the same bits either way; the count is masked
        /// to 0–31.
        /// </summary>
        public static StackValue ShiftLeft(StackValue left, StackValue right)
        {
            int shifted = left.ToInt322();
            int count = right.ToInt322() & 31;
            return new IntValue(shifted << count);
        }

        public override double ToDouble()
        {
            return value;
        }

        /// <summary>
        /// Keeps the low 16 bits instead of throwing like the base conversion, so 65601 becomes 'A'
        /// (65).
        /// </summary>
        public override char ToChar()
        {
            return (char)value;
        }

        /// <summary>
        /// Implicit widening can round: 16777217 becomes 16777216 as a float.
        /// </summary>
        public override float ToSingle()
        {
            return value;
        }

        public override long ToInt642()
        {
            return value;
        }

        /// <summary>
        /// Any nonzero value, negatives included, reads as true.
        /// </summary>
        public override bool ToBoolean()
        {
            return value != 0;
        }

        /// <summary>
        /// Rebuilds the same 32 bits as a UIntValue, so -1 becomes 4294967295.
        /// </summary>
        public override StackValue Dereference()
        {
            return new UIntValue((uint)value);
        }
    }

    private sealed partial class LongValue : ConvertibleValue
    {
        private long value;

        public override void SetValue(object newValue)
        {
            value = Convert.ToInt64(newValue);
        }

        /// <summary>
        /// On a 32-bit process the value is first cut to its low 32 bits, because the IntPtr
        /// constructor taking a long throws OverflowException there for values outside the int
        /// range.
        /// </summary>
        public override nint ToNInt()
        {
            long result;
            if (IntPtr.Size != 4)
            {
                result = value;
            }
            else
            {
                result = (int)value;
            }
            return new IntPtr(result);
        }

        public override char ToChar()
        {
            return (char)value;
        }

        public override byte ToByte()
        {
            return (byte)value;
        }

        public override bool ToBoolean()
        {
            return value != 0;
        }

        /// <summary>
        /// Despite the name, the signed remainder is used when isUnsigned is false; a zero divisor
        /// throws DivideByZeroException.
        /// </summary>
        public static StackValue UnsignedRemainder(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong first = left.ToUInt64();
                ulong second = right.ToUInt64();
                return new LongValue((long)(first % second));
            }
            return new LongValue(left.ToInt642() % right.ToInt642());
        }

        public static StackValue And(StackValue left, StackValue right)
        {
            return new LongValue(left.ToInt642() & right.ToInt642());
        }

        public override object GetValue()
        {
            return value;
        }

        public static StackValue OnesComplement(StackValue operand)
        {
            return new LongValue(~operand.ToInt642());
        }

        public override float ToSingle()
        {
            return value;
        }

        public override uint ToUInt32()
        {
            return (uint)value;
        }

        /// <summary>
        /// Same 8/64/2 result as the 32-bit Select, still returned as an IntValue, but it compares
        /// full 64-bit operands.
        /// </summary>
        public static StackValue Select(StackValue left, StackValue right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                ulong first = left.ToUInt64();
                ulong second = right.ToUInt64();
                if (first == second)
                {
                    result = 8;
                }
                else if (first <= second)
                {
                    result = 64;
                }
                else
                {
                    result = 2;
                }
            }
            else
            {
                long first = left.ToInt642();
                long second = right.ToInt642();
                if (first == second)
                {
                    result = 8;
                }
                else if (first <= second)
                {
                    result = 64;
                }
                else
                {
                    result = 2;
                }
            }
            return new IntValue(result);
        }

        /// <summary>
        /// On a 32-bit process the value is cut to its low 32 bits and zero-extended, so -1 becomes
        /// 4294967295. Otherwise all 64 bits are reinterpreted as ulong.
        /// </summary>
        public override nuint ToNUInt()
        {
            long result;
            if (UIntPtr.Size != 4)
            {
                result = value;
            }
            else
            {
                result = (uint)value;
            }
            return new UIntPtr((ulong)result);
        }

        public override StackValue Copy()
        {
            return new LongValue(value);
        }

        public override ulong ToUInt64()
        {
            return (ulong)value;
        }

        /// <summary>
        /// The unsigned product is stored as its long bit pattern; checked mode throws when the
        /// true product exceeds the 64-bit range.
        /// </summary>
        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong first = left.ToUInt64();
                ulong second = right.ToUInt64();
                ulong product = checkOverflow ? checked(first * second) : first * second;
                result = (long)product;
            }
            else
            {
                long first = left.ToInt642();
                long second = right.ToInt642();
                result = checkOverflow ? checked(first * second) : first * second;
            }
            return new LongValue(result);
        }

        /// <summary>
        /// Goes through ToNInt, so on a 32-bit process the pointer comes from the low 32 bits only.
        /// </summary>
        public override unsafe void* ToPointer2()
        {
            return ((IntPtr)ToNInt()).ToPointer();
        }

        /// <summary>
        /// Checked unsigned addition throws once the sum passes ulong.MaxValue; unchecked addition
        /// wraps, and the bits are kept as a long.
        /// </summary>
        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong first = left.ToUInt64();
                ulong second = right.ToUInt64();
                ulong sum = checkOverflow ? checked(first + second) : first + second;
                result = (long)sum;
            }
            else
            {
                long first = left.ToInt642();
                long second = right.ToInt642();
                result = checkOverflow ? checked(first + second) : first + second;
            }
            return new LongValue(result);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        /// <summary>
        /// Truncates to the low 32 bits: 4294967296 becomes 0 and 4294967295 becomes -1.
        /// </summary>
        public override int ToInt322()
        {
            return (int)value;
        }

        public override ushort ToUInt16()
        {
            return (ushort)value;
        }

        public static StackValue Xor(StackValue left, StackValue right)
        {
            return new LongValue(left.ToInt642() ^ right.ToInt642());
        }

        public static StackValue Negate(StackValue operand)
        {
            return new LongValue(-operand.ToInt642());
        }

        /// <summary>
        /// The count is masked to 0–63; the unsigned path shifts in zeros, the signed path copies
        /// the sign bit.
        /// </summary>
        public static StackValue ShiftRight(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong shifted = left.ToUInt64();
                int count = right.ToInt322() & 63;
                return new LongValue((long)(shifted >> count));
            }
            return new LongValue(left.ToInt642() >> (right.ToInt322() & 63));
        }

        public override sbyte ToSByte()
        {
            return (sbyte)value;
        }

        public static StackValue Or(StackValue left, StackValue right)
        {
            return new LongValue(left.ToInt642() | right.ToInt642());
        }

        public override long ToInt642()
        {
            return value;
        }

        /// <summary>
        /// Doubles hold integers exactly only up to 2^53, so larger longs may be rounded.
        /// </summary>
        public override double ToDouble()
        {
            return value;
        }

        public override short ToInt16()
        {
            return (short)value;
        }

        /// <summary>
        /// Reinterprets all 64 bits as a ULongValue, so -1 becomes ulong.MaxValue.
        /// </summary>
        public override StackValue Dereference()
        {
            return new ULongValue((ulong)value);
        }
    }
}
