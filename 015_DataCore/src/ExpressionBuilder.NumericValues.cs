/*
 * Implements 32-bit and 64-bit integer values for an expression evaluator's stack. Each class
 * converts its stored number to other primitive types and supplies static operators that read both
 * operands through StackValue's conversion methods rather than from fields. Binary arithmetic
 * takes a flag that reads the same bits as unsigned. For add, subtract and multiply, a second flag
 * selects checked arithmetic that throws OverflowException. Every operator returns a new value
 * object, and comparisons of either width return an Int32Value carrying 4 for equal, 32 for less
 * and 64 for greater.
 */
using System;

public partial class ExpressionBuilder
{
    private sealed partial class Int32Value : ValueBase
    {
        /// <summary>
        /// Signed and unsigned comparisons use the same result codes; the flag only changes how the
        /// bits are read. For example, left -1 and right 1 give 64 unsigned (4294967295 &gt; 1) but
        /// 32 signed.
        /// </summary>
        public static StackValue CompareUnsigned(StackValue left, StackValue right, bool unsigned)
        {
            int result;
            if (unsigned)
            {
                uint a = left.ToUInt32();
                uint b = right.ToUInt32();
                if (a == b)
                {
                    result = 4;
                }
                else if (a <= b)
                {
                    result = 32;
                }
                else
                {
                    result = 64;
                }
            }
            else
            {
                int a = left.ToInt322();
                int b = right.ToInt322();
                if (a == b)
                {
                    result = 4;
                }
                else if (a <= b)
                {
                    result = 32;
                }
                else
                {
                    result = 64;
                }
            }
            return new Int32Value(result);
        }

        public static StackValue Xor(StackValue left, StackValue right)
        {
            int a = left.ToInt322();
            int b = right.ToInt322();
            return new Int32Value(a ^ b);
        }

        public override long ToInt642()
        {
            return intValue;
        }

        /// <summary>
        /// Both branches throw DivideByZeroException on a zero divisor. Unsigned example: -2 / 2
        /// reads as 4294967294 / 2 = 2147483647, while signed gives -1.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool unsigned)
        {
            int result;
            if (unsigned)
            {
                uint a = left.ToUInt32();
                uint b = right.ToUInt32();
                // The unsigned quotient is cast back to int, keeping its bits, so quotients above
                // int.MaxValue read back as negative.
                result = (int)(a / b);
            }
            else
            {
                int a = left.ToInt322();
                int b = right.ToInt322();
                result = a / b;
            }
            return new Int32Value(result);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int32;
        }

        /// <summary>
        /// The count is masked to its low five bits, so a shift of 33 moves by 1 and a shift of 32
        /// leaves the value unchanged.
        /// </summary>
        public static StackValue ShiftLeft(StackValue left, StackValue right)
        {
            int value = left.ToInt322();
            int shift = right.ToInt322();
            return new Int32Value(value << (shift & 31));
        }

        public static StackValue BitwiseOr(StackValue left, StackValue right)
        {
            int a = left.ToInt322();
            int b = right.ToInt322();
            return new Int32Value(a | b);
        }

        /// <summary>
        /// Reinterprets the same 32 bits as unsigned, so -1 becomes 4294967295.
        /// </summary>
        public override StackValue AsAccessor()
        {
            return new UInt32Value((uint)intValue);
        }

        /// <summary>
        /// Zero-extends through uint rather than sign-extending, so -1 yields 4294967295, not
        /// 18446744073709551615.
        /// </summary>
        public override ulong ToUInt64()
        {
            return (uint)intValue;
        }

        public override double ToDouble()
        {
            return intValue;
        }

        /// <summary>
        /// Negation is not wrapped in checked, so int.MinValue negates to itself in an unchecked
        /// context.
        /// </summary>
        public static StackValue Negate(StackValue operand)
        {
            int value = operand.ToInt322();
            return new Int32Value(-value);
        }

        /// <summary>
        /// Keeps only the low 16 bits, so 70000 becomes 4464.
        /// </summary>
        public override short ToInt16()
        {
            return (short)intValue;
        }

        /// <summary>
        /// With checkOverflow set, each branch throws OverflowException for its own range. Unsigned
        /// 4294967295 + 1 throws when checked and wraps to 0 otherwise.
        /// </summary>
        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            int result;
            if (unsigned)
            {
                uint a = left.ToUInt32();
                uint b = right.ToUInt32();
                uint sum = checkOverflow ? checked(a + b) : a + b;
                // The cast sits outside checked, so an unsigned sum above int.MaxValue is stored
                // as its negative bit pattern.
                result = (int)sum;
            }
            else
            {
                int a = left.ToInt322();
                int b = right.ToInt322();
                result = checkOverflow ? checked(a + b) : a + b;
            }
            return new Int32Value(result);
        }

        public override object GetValue()
        {
            return intValue;
        }

        public static StackValue BitwiseNot(StackValue operand)
        {
            int value = operand.ToInt322();
            return new Int32Value(~value);
        }

        /// <summary>
        /// Returns a new instance holding a copy, so SetValue on the result leaves this value
        /// unchanged.
        /// </summary>
        public override StackValue GetElementAccessor()
        {
            return new Int32Value(intValue);
        }

        /// <summary>
        /// Unsigned example: 65536 * 65536 overflows uint, so it throws when checkOverflow is set
        /// and yields 0 otherwise.
        /// </summary>
        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            int result;
            if (unsigned)
            {
                uint a = left.ToUInt32();
                uint b = right.ToUInt32();
                uint product = checkOverflow ? checked(a * b) : a * b;
                result = (int)product;
            }
            else
            {
                int a = left.ToInt322();
                int b = right.ToInt322();
                result = checkOverflow ? checked(a * b) : a * b;
            }
            return new Int32Value(result);
        }

        /// <summary>
        /// Convert.ToInt32 returns 0 for null and rounds floating input to the nearest integer,
        /// with ties to even. It throws for values outside the int range or for types it cannot
        /// convert.
        /// </summary>
        public override void SetValue(object value)
        {
            intValue = Convert.ToInt32(value);
        }

        /// <summary>
        /// Unsigned 0 - 1 throws when checked; unchecked, it yields 4294967295, which is stored as
        /// -1.
        /// </summary>
        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            int result;
            if (unsigned)
            {
                uint a = left.ToUInt32();
                uint b = right.ToUInt32();
                uint difference = checkOverflow ? checked(a - b) : a - b;
                result = (int)difference;
            }
            else
            {
                int a = left.ToInt322();
                int b = right.ToInt322();
                result = checkOverflow ? checked(a - b) : a - b;
            }
            return new Int32Value(result);
        }

        /// <summary>
        /// Keeps the low 8 bits, so 300 becomes 44.
        /// </summary>
        public override byte ToByte()
        {
            return (byte)intValue;
        }

        /// <summary>
        /// Unsigned shifting fills with zeros, while signed shifting copies the sign bit: -8
        /// &gt;&gt; 1 gives 2147483644 unsigned and -4 signed. Counts are masked to 0–31.
        /// </summary>
        public static StackValue ShiftRight(StackValue left, StackValue right, bool unsigned)
        {
            if (unsigned)
            {
                uint value = left.ToUInt32();
                int shift = right.ToInt322();
                return new Int32Value((int)(value >> (shift & 31)));
            }
            int signedValue = left.ToInt322();
            int signedShift = right.ToInt322();
            return new Int32Value(signedValue >> (signedShift & 31));
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException. The signed remainder takes the dividend's
        /// sign, so -7 % 3 is -1. Unsigned reads -7 as 4294967289, and 4294967289 % 3 is 0.
        /// </summary>
        public static StackValue Modulo(StackValue left, StackValue right, bool unsigned)
        {
            if (unsigned)
            {
                uint a = left.ToUInt32();
                uint b = right.ToUInt32();
                return new Int32Value((int)(a % b));
            }
            int signedA = left.ToInt322();
            int signedB = right.ToInt322();
            return new Int32Value(signedA % signedB);
        }

        public override uint ToUInt32()
        {
            return (uint)intValue;
        }

        public static StackValue BitwiseAnd(StackValue left, StackValue right)
        {
            int a = left.ToInt322();
            int b = right.ToInt322();
            return new Int32Value(a & b);
        }

        /// <summary>
        /// Keeps the low 16 bits as a UTF-16 code unit.
        /// </summary>
        public override char ToChar()
        {
            return (char)intValue;
        }

        /// <summary>
        /// Any nonzero value, including a negative one, is true.
        /// </summary>
        public override bool ToBoolean()
        {
            return intValue != 0;
        }

        public Int32Value(int value)
        {
            intValue = value;
        }
    }

    private sealed partial class Int64Value : ValueBase
    {
        /// <summary>
        /// Holds the 64-bit payload that every conversion and GetValue read and that SetValue
        /// replaces.
        /// </summary>
        private long longValue;

        /// <summary>
        /// Keeps the low 16 bits; the other narrowing conversions below likewise keep only their
        /// low bits.
        /// </summary>
        public override ushort ToUInt16()
        {
            return (ushort)longValue;
        }

        /// <summary>
        /// The shift count comes from the right operand's 32-bit view and is masked to 0–63, so 64
        /// leaves the value unchanged and 65 shifts by 1.
        /// </summary>
        public static StackValue ShiftRightLong(StackValue left, StackValue right, bool unsigned)
        {
            if (unsigned)
            {
                ulong value = left.ToUInt64();
                int shift = right.ToInt322();
                return new Int64Value((long)(value >> (shift & 63)));
            }
            long signedValue = left.ToInt642();
            int signedShift = right.ToInt322();
            return new Int64Value(signedValue >> (signedShift & 63));
        }

        /// <summary>
        /// Follows the same checked and unsigned rules as the 32-bit Add at 64-bit width. Unsigned
        /// 18446744073709551615 + 1 throws when checked and wraps to 0 otherwise.
        /// </summary>
        public static StackValue AddLong(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            long result;
            if (unsigned)
            {
                ulong a = left.ToUInt64();
                ulong b = right.ToUInt64();
                ulong sum = checkOverflow ? checked(a + b) : a + b;
                result = (long)sum;
            }
            else
            {
                long a = left.ToInt642();
                long b = right.ToInt642();
                result = checkOverflow ? checked(a + b) : a + b;
            }
            return new Int64Value(result);
        }

        /// <summary>
        /// Reinterprets the bits, unlike the 32-bit zero-extension, so -1 gives
        /// 18446744073709551615.
        /// </summary>
        public override ulong ToUInt64()
        {
            return (ulong)longValue;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        public static StackValue SubtractLong(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            long result;
            if (unsigned)
            {
                ulong a = left.ToUInt64();
                ulong b = right.ToUInt64();
                ulong difference = checkOverflow ? checked(a - b) : a - b;
                result = (long)difference;
            }
            else
            {
                long a = left.ToInt642();
                long b = right.ToInt642();
                result = checkOverflow ? checked(a - b) : a - b;
            }
            return new Int64Value(result);
        }

        public static StackValue XorLong(StackValue left, StackValue right)
        {
            long a = left.ToInt642();
            long b = right.ToInt642();
            return new Int64Value(a ^ b);
        }

        public override sbyte ToSByte()
        {
            return (sbyte)longValue;
        }

        /// <summary>
        /// Keeps the low 32 bits, so 4294967296 becomes 0 and 4294967297 becomes 1.
        /// </summary>
        public override int ToInt322()
        {
            return (int)longValue;
        }

        /// <summary>
        /// Reinterprets the same 64 bits as unsigned.
        /// </summary>
        public override StackValue AsAccessor()
        {
            return new UInt64Value((ulong)longValue);
        }

        /// <summary>
        /// A float holds 24 significant bits, so large values round: 16777217 becomes 16777216.
        /// </summary>
        public override float ToSingle()
        {
            return longValue;
        }

        /// <summary>
        /// In a 32-bit process the value is first cut to its low 32 bits, because the UIntPtr
        /// constructor throws OverflowException there for larger values. So -1 becomes 4294967295
        /// on 32-bit and 18446744073709551615 on 64-bit.
        /// </summary>
        public override UIntPtr ToNativeUnsigned()
        {
            long value;
            if (UIntPtr.Size != 4)
            {
                value = longValue;
            }
            else
            {
                value = (uint)longValue;
            }
            return new UIntPtr((ulong)value);
        }

        /// <summary>
        /// Compares at 64-bit width but still returns an Int32Value. Unsigned, long.MinValue
        /// against 0 gives 64; signed, it gives 32.
        /// </summary>
        public static StackValue CompareUnsignedLong(StackValue left, StackValue right, bool unsigned)
        {
            int result;
            if (unsigned)
            {
                ulong a = left.ToUInt64();
                ulong b = right.ToUInt64();
                if (a == b)
                {
                    result = 4;
                }
                else if (a <= b)
                {
                    result = 32;
                }
                else
                {
                    result = 64;
                }
            }
            else
            {
                long a = left.ToInt642();
                long b = right.ToInt642();
                if (a == b)
                {
                    result = 4;
                }
                else if (a <= b)
                {
                    result = 32;
                }
                else
                {
                    result = 64;
                }
            }
            return new Int32Value(result);
        }

        public override bool ToBoolean()
        {
            return longValue != 0;
        }

        public override object GetValue()
        {
            return longValue;
        }

        public static StackValue BitwiseAndLong(StackValue left, StackValue right)
        {
            long a = left.ToInt642();
            long b = right.ToInt642();
            return new Int64Value(a & b);
        }

        public override double ToDouble()
        {
            return longValue;
        }

        public override short ToInt16()
        {
            return (short)longValue;
        }

        public override byte ToByte()
        {
            return (byte)longValue;
        }

        /// <summary>
        /// As with the right shift, the count is read from the right operand's low 32 bits and
        /// masked to 0–63.
        /// </summary>
        public static StackValue ShiftLeftLong(StackValue left, StackValue right)
        {
            long value = left.ToInt642();
            int shift = right.ToInt322();
            return new Int64Value(value << (shift & 63));
        }

        /// <summary>
        /// Builds the pointer from ToNativeInt's result cast to IntPtr; callers need an unsafe
        /// context.
        /// </summary>
        public override unsafe void* ToPointer2()
        {
            return ((IntPtr)ToNativeInt()).ToPointer();
        }

        /// <summary>
        /// Returns a separate copy, so SetValue on it does not reach this instance.
        /// </summary>
        public override StackValue GetElementAccessor()
        {
            return new Int64Value(longValue);
        }

        /// <summary>
        /// Convert.ToInt64 gives 0 for null and rounds floating input to the nearest integer. It
        /// throws for out-of-range or unconvertible values.
        /// </summary>
        public override void SetValue(object value)
        {
            longValue = Convert.ToInt64(value);
        }

        public static StackValue BitwiseNotLong(StackValue operand)
        {
            long value = operand.ToInt642();
            return new Int64Value(~value);
        }

        public override long ToInt642()
        {
            return longValue;
        }

        /// <summary>
        /// Unsigned 4294967296 * 4294967296 overflows ulong, so it throws when checked and yields 0
        /// unchecked.
        /// </summary>
        public static StackValue MultiplyLong(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            long result;
            if (unsigned)
            {
                ulong a = left.ToUInt64();
                ulong b = right.ToUInt64();
                ulong product = checkOverflow ? checked(a * b) : a * b;
                result = (long)product;
            }
            else
            {
                long a = left.ToInt642();
                long b = right.ToInt642();
                result = checkOverflow ? checked(a * b) : a * b;
            }
            return new Int64Value(result);
        }
    }
}
