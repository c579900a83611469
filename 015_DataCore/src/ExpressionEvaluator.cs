/*
 * Implements arithmetic, bitwise, shift, comparison and conversion operations on 32-bit and 64-bit
 * integer stack values inside ExpressionEvaluator. The static operators read both operands through
 * StackValue conversions (ToInt322/ToUInt32 or ToInt642/ToUInt64), pick a signed or unsigned
 * reading from isUnsigned, compute, and return a new Int32Value or Int64Value, so operands are
 * never changed. The comparison methods return an Int32Value holding 64, 1 or 16, even for 64-bit
 * operands. The instance overrides turn the stored field (agz or m_value) into other primitive
 * types, largely by truncating or reinterpreting bits rather than checking range, and SingleValue
 * adds a float-to-ushort conversion.
 */
using System;
using System.Linq.Expressions;

public partial class ExpressionEvaluator
{
    private sealed partial class Int32Value : AccessorBase
    {
        /// <summary>
        /// Unsigned mode subtracts as uint, then reinterprets the bits as int: for a=3, b=5 the
        /// unchecked path gives 0xFFFFFFFE, which is -2, while checkOverflow makes checked(a - b)
        /// throw OverflowException. The cast to int sits outside checked(...), so only the
        /// subtraction itself is checked.
        /// </summary>
        public static StackValue SubtractChecked(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint a = left.ToUInt32();
                uint b = right.ToUInt32();
                result = checkOverflow ? (int)checked(a - b) : (int)(a - b);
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
        /// Compares rather than subtracts: equal gives 64, less gives 1, greater gives 16. The
        /// equality test runs first, so the a &lt;= b branch only ever sees a strictly smaller a.
        /// The unsigned flag changes the answer for negatives: -1 against 1 gives 1 when signed but
        /// 16 when unsigned, because -1 reads as 4294967295.
        /// </summary>
        public static StackValue SubtractWithSign(StackValue left, StackValue right, bool isUnsigned)
        {
            int flags;
            if (isUnsigned)
            {
                uint a = left.ToUInt32();
                uint b = right.ToUInt32();
                if (a == b) flags = 64;
                else if (a <= b) flags = 1;
                else flags = 16;
            }
            else
            {
                int a = left.ToInt322();
                int b = right.ToInt322();
                if (a == b) flags = 64;
                else if (a <= b) flags = 1;
                else flags = 16;
            }
            return new Int32Value(flags);
        }

        public static StackValue Xor(StackValue left, StackValue right)
        {
            return new Int32Value(left.ToInt322() ^ right.ToInt322());
        }

        /// <summary>
        /// new IntPtr(int) sign-extends, so -1 stays -1 on a 64-bit platform.
        /// </summary>
        public override IntPtr AsNativeInt()
        {
            return new IntPtr(agz);
        }

        /// <summary>
        /// The cast to uint comes first, so the value is zero-extended: -1 becomes 4294967295, not
        /// UInt64.MaxValue.
        /// </summary>
        public override UInt64 ToUInt64()
        {
            return (uint)agz;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)agz;
        }

        public override object ToObject()
        {
            return agz;
        }

        /// <summary>
        /// Only the low five bits of the count are used: a count of 33 shifts by 1, and 32 shifts
        /// by 0, leaving the value unchanged.
        /// </summary>
        public static StackValue ShiftLeft(StackValue left, StackValue right)
        {
            int value = left.ToInt322();
            int count = right.ToInt322();
            return new Int32Value(value << (count & 31));
        }

        public override bool ToBoolean()
        {
            return agz != 0;
        }

        /// <summary>
        /// Zero-extends through uint, unlike AsNativeInt, which sign-extends.
        /// </summary>
        public override UIntPtr ToNativeUInt()
        {
            return new UIntPtr((uint)agz);
        }

        /// <summary>
        /// A zero divisor raises DivideByZeroException in both modes. The unsigned path
        /// reinterprets both operands first, so -1 % 10 gives 4294967295 % 10 = 5 there, but -1
        /// when signed.
        /// </summary>
        public static StackValue Remainder(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint a = left.ToUInt32();
                uint b = right.ToUInt32();
                return new Int32Value((int)(a % b));
            }
            return new Int32Value(left.ToInt322() % right.ToInt322());
        }

        /// <summary>
        /// Conversion to float can round large values: 16777217 becomes 16777216.
        /// </summary>
        public override Single ToSingle()
        {
            return agz;
        }

        /// <summary>
        /// Reinterprets the same 32 bits as uint, so -1 becomes a UInt32Node holding 4294967295.
        /// </summary>
        public override StackValue Unwrap()
        {
            return new UInt32Node((uint)agz);
        }

        public override byte ToByte()
        {
            return (byte)agz;
        }

        public override Double ToDouble()
        {
            return agz;
        }

        /// <summary>
        /// Signed division truncates toward zero (-7 / 2 is -3). Unsigned division reinterprets
        /// first: -8 / 2 becomes 4294967288 / 2 = 2147483644. A zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint a = left.ToUInt32();
                uint b = right.ToUInt32();
                return new Int32Value((int)(a / b));
            }
            return new Int32Value(left.ToInt322() / right.ToInt322());
        }

        public override char ToChar()
        {
            return (char)agz;
        }

        /// <summary>
        /// Convert.ToInt32 returns 0 for null, parses strings, rounds floating values to the
        /// nearest even integer (2.5 gives 2), and throws OverflowException for values outside the
        /// int range.
        /// </summary>
        public override void SetRawValue(object value)
        {
            agz = Convert.ToInt32(value);
        }

        public static StackValue Negate(StackValue value)
        {
            return new Int32Value(-value.ToInt322());
        }

        public override UInt16 ToUInt16()
        {
            return (ushort)agz;
        }

        /// <summary>
        /// The unsigned path shifts in zeros (0xFFFFFFF8 &gt;&gt; 1 gives 0x7FFFFFFC), while the
        /// signed path copies the sign bit (-8 &gt;&gt; 1 gives -4). Both mask the count to five
        /// bits.
        /// </summary>
        public static StackValue ShiftRight(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint value = left.ToUInt32();
                int count = right.ToInt322();
                return new Int32Value((int)(value >> (count & 31)));
            }
            int signedValue = left.ToInt322();
            int shift = right.ToInt322();
            return new Int32Value(signedValue >> (shift & 31));
        }
    }

    private sealed class Int64Value : AccessorBase
    {
        private long m_value;

        /// <summary>
        /// Goes through AsNativeInt, so on a 4-byte platform the pointer comes from only the low 32
        /// bits.
        /// </summary>
        public override unsafe void* ToPointer2()
        {
            return AsNativeInt().ToPointer();
        }

        public override int ToInt322()
        {
            return (int)m_value;
        }

        public static StackValue Or(StackValue left, StackValue right)
        {
            return new Int64Value(left.ToInt642() | right.ToInt642());
        }

        public static StackValue ExclusiveOr(StackValue left, StackValue right)
        {
            return new Int64Value(left.ToInt642() ^ right.ToInt642());
        }

        /// <summary>
        /// Same scheme as the 32-bit version, widened to ulong/long: unsigned 3 - 5 wraps to
        /// 0xFFFFFFFFFFFFFFFE, which is -2 as long, or throws when checkOverflow is set.
        /// </summary>
        public static StackValue SubtractChecked(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong a = left.ToUInt64();
                ulong b = right.ToUInt64();
                result = checkOverflow ? (long)checked(a - b) : (long)(a - b);
            }
            else
            {
                long a = left.ToInt642();
                long b = right.ToInt642();
                result = checkOverflow ? checked(a - b) : a - b;
            }
            return new Int64Value(result);
        }

        public override StackValue Clone()
        {
            return new Int64Value(m_value);
        }

        public override Single ToSingle()
        {
            return m_value;
        }

        public static StackValue Not(StackValue value)
        {
            return new Int64Value(~value.ToInt642());
        }

        public override long ToInt642()
        {
            return m_value;
        }

        public static StackValue And(StackValue left, StackValue right)
        {
            return new Int64Value(left.ToInt642() & right.ToInt642());
        }

        public override bool ToBoolean()
        {
            return m_value != 0;
        }

        public static StackValue ShiftRight(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong value = left.ToUInt64();
                int count = right.ToInt322();
                return new Int64Value((long)(value >> (count & 63)));
            }
            long signedValue = left.ToInt642();
            int shift = right.ToInt322();
            return new Int64Value(signedValue >> (shift & 63));
        }

        /// <summary>
        /// Keeps only the low 32 bits: 0x100000005 becomes 5.
        /// </summary>
        public override UInt32 ToUInt32()
        {
            return (UInt32)m_value;
        }

        public override Double ToDouble()
        {
            return m_value;
        }

        /// <summary>
        /// On a 4-byte platform the value is cut to its low 32 bits first, so the ulong passed to
        /// UIntPtr always fits. On 8-byte platforms -1 becomes UInt64.MaxValue.
        /// </summary>
        public override UIntPtr ToNativeUInt()
        {
            long value;
            if (UIntPtr.Size != 4) value = m_value;
            else value = (uint)m_value;
            return new UIntPtr((ulong)value);
        }

        /// <summary>
        /// Uses the 64/1/16 codes of SubtractWithSign, but compares 64-bit operands; the result is
        /// still an Int32Value.
        /// </summary>
        public static StackValue CompareAndSelect(StackValue left, StackValue right, bool isUnsigned)
        {
            int flags;
            if (isUnsigned)
            {
                ulong a = left.ToUInt64();
                ulong b = right.ToUInt64();
                if (a == b) flags = 64;
                else if (a <= b) flags = 1;
                else flags = 16;
            }
            else
            {
                long a = left.ToInt642();
                long b = right.ToInt642();
                if (a == b) flags = 64;
                else if (a <= b) flags = 1;
                else flags = 16;
            }
            return new Int32Value(flags);
        }

        public override Type GetValueType()
        {
            return typeof(Int64);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        public override UInt16 ToUInt16()
        {
            return (ushort)m_value;
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException. Unsigned mode reinterprets negatives as
        /// large ulong values before taking the remainder.
        /// </summary>
        public static StackValue Remainder(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong a = left.ToUInt64();
                ulong b = right.ToUInt64();
                return new Int64Value((long)(a % b));
            }
            return new Int64Value(left.ToInt642() % right.ToInt642());
        }

        public override char ToChar()
        {
            return (char)m_value;
        }

        public override Int16 ToInt16()
        {
            return (Int16)m_value;
        }

        public override void SetRawValue(object value)
        {
            // Convert.ToInt64 returns 0 for null and throws OverflowException when the value lies
            // outside the long range.
            m_value = Convert.ToInt64(value);
        }

        /// <summary>
        /// In unsigned checked mode a product above UInt64.MaxValue throws; otherwise the low 64
        /// bits are kept and reinterpreted as long.
        /// </summary>
        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong a = left.ToUInt64();
                ulong b = right.ToUInt64();
                result = checkOverflow ? (long)checked(a * b) : (long)(a * b);
            }
            else
            {
                long a = left.ToInt642();
                long b = right.ToInt642();
                result = checkOverflow ? checked(a * b) : a * b;
            }
            return new Int64Value(result);
        }

        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong a = left.ToUInt64();
                ulong b = right.ToUInt64();
                return new Int64Value((long)(a / b));
            }
            return new Int64Value(left.ToInt642() / right.ToInt642());
        }

        public override byte ToByte()
        {
            return (byte)m_value;
        }

        /// <summary>
        /// Unsigned: UInt64.MaxValue + 1 wraps to 0 when unchecked and throws OverflowException
        /// when checkOverflow is set. The cast back to long lies outside the checked expression.
        /// </summary>
        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong a = left.ToUInt64();
                ulong b = right.ToUInt64();
                result = checkOverflow ? (long)checked(a + b) : (long)(a + b);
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
        /// The count is masked to six bits: 64 shifts by 0, and 65 shifts by 1.
        /// </summary>
        public static StackValue ShiftLeft(StackValue left, StackValue right)
        {
            long value = left.ToInt642();
            int count = right.ToInt322();
            return new Int64Value(value << (count & 63));
        }

        public override UInt64 ToUInt64()
        {
            return (UInt64)m_value;
        }

        public static StackValue Negate(StackValue value)
        {
            return new Int64Value(-value.ToInt642());
        }

        /// <summary>
        /// Same 64 bits read as ulong: -1 gives a UInt64Node of UInt64.MaxValue.
        /// </summary>
        public override StackValue Unwrap()
        {
            return new UInt64Node((ulong)m_value);
        }

        public override IntPtr AsNativeInt()
        {
            // new IntPtr(long) would throw for values outside the int range on a 4-byte platform,
            // so the value is truncated to int first: 0x100000005 becomes 5.
            if (IntPtr.Size == 4) return new IntPtr((int)m_value);
            return new IntPtr(m_value);
        }

        public override sbyte ToSByte()
        {
            return (sbyte)m_value;
        }

        public override object ToObject()
        {
            return m_value;
        }

        /// <summary>
        /// Each operator above builds its result through this constructor; it stores the value as
        /// given, with no checks.
        /// </summary>
        public Int64Value(long value)
        {
            m_value = value;
        }
    }

    private sealed partial class SingleValue : AccessorBase
    {
        private float singleValue;

        /// <summary>
        /// The float-to-ushort cast drops the fraction, so 3.9f becomes 3.
        /// </summary>
        public override UInt16 ToUInt16()
        {
            return (ushort)singleValue;
        }
    }
}
