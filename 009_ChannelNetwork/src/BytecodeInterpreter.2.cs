/*
 * Provides the 32-bit and 64-bit integer values of the interpreter. The instance overrides convert
 * the held number to other primitive widths by truncating or reinterpreting its bits. The static
 * helpers take any two RuntimeValue operands and read them through AsInt32/AsInt64, or through
 * AsUInt32/AsUInt64 when isUnsigned is set. They wrap the result in a new value object and do not
 * modify their operands. Comparisons return an IntValue holding one of three result codes.
 */
using System;

public partial class BytecodeInterpreter
{
    private sealed partial class IntValue : ElementKey
    {
        /// <summary>
        /// Result codes that Difference wraps in an IntValue; the result is one of these three
        /// values, not the signed difference of the operands.
        /// </summary>
        private const int ComparisonLess = 2;
        private const int ComparisonEqual = 8;
        private const int ComparisonGreater = 32;

        public override long AsInt64()
        {
            return qx;
        }

        /// <summary>
        /// With isUnsigned, the check tests the uint range, but the cast back to int lies outside
        /// the checked expression. In the default unchecked context, 65536u * 32768u = 2147483648
        /// passes the check and is stored as int.MinValue. The signed checked product throws
        /// OverflowException once it leaves the int range.
        /// </summary>
        public static RuntimeValue Multiply(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint x = left.AsUInt32();
                uint y = right.AsUInt32();
                result = checkOverflow ? (int)checked(x * y) : (int)(x * y);
            }
            else
            {
                int x = left.AsInt32();
                int y = right.AsInt32();
                result = checkOverflow ? checked(x * y) : x * y;
            }
            return new IntValue(result);
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException in either branch. The unsigned read changes
        /// results for negative operands: -7 % 3 is -1 signed, but -7 reads as 4294967289, and
        /// 4294967289 % 3 is 0.
        /// </summary>
        public static RuntimeValue Remainder(RuntimeValue left, RuntimeValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint x = left.AsUInt32();
                uint y = right.AsUInt32();
                return new IntValue((int)(x % y));
            }
            return new IntValue(left.AsInt32() % right.AsInt32());
        }

        /// <summary>
        /// Reinterprets the bits, so a qx of -1 gives 4294967295.
        /// </summary>
        public override uint AsUInt32()
        {
            return (uint)qx;
        }

        public static RuntimeValue BitwiseAnd(RuntimeValue left, RuntimeValue right)
        {
            return new IntValue(left.AsInt32() & right.AsInt32());
        }

        public override int AsInt32()
        {
            return qx;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int32;
        }

        /// <summary>
        /// Returns a separate IntValue holding the same number rather than this instance.
        /// </summary>
        public override RuntimeValue Clone()
        {
            return new IntValue(qx);
        }

        public override byte AsByte()
        {
            return (byte)qx;
        }

        public override ushort AsUInt16()
        {
            return (ushort)qx;
        }

        public override short AsInt16()
        {
            return (short)qx;
        }

        public override object GetValue()
        {
            return qx;
        }

        /// <summary>
        /// The int-to-float conversion can round above 2^24: 16777217 becomes 16777216.
        /// </summary>
        public override float AsSingle()
        {
            return qx;
        }

        public override sbyte AsSByte()
        {
            return (sbyte)qx;
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException. The unsigned path divides the reinterpreted
        /// bits: -8 / 2 is -4 signed, but 4294967288 / 2 = 2147483644 unsigned.
        /// </summary>
        public static RuntimeValue Divide(RuntimeValue left, RuntimeValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint x = left.AsUInt32();
                uint y = right.AsUInt32();
                return new IntValue((int)(x / y));
            }
            return new IntValue(left.AsInt32() / right.AsInt32());
        }

        /// <summary>
        /// Three-way comparison. Equality is tested first, so the following x &lt;= y holds only
        /// when x &lt; y. Example: left -1 and right 1 give ComparisonLess (2) when signed, but
        /// ComparisonGreater (32) unsigned, because -1 reads as 4294967295.
        /// </summary>
        public static RuntimeValue Difference(RuntimeValue left, RuntimeValue right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint x = left.AsUInt32();
                uint y = right.AsUInt32();
                result = x == y ? ComparisonEqual : (x <= y ? ComparisonLess : ComparisonGreater);
            }
            else
            {
                int x = left.AsInt32();
                int y = right.AsInt32();
                result = x == y ? ComparisonEqual : (x <= y ? ComparisonLess : ComparisonGreater);
            }
            return new IntValue(result);
        }

        /// <summary>
        /// Unsigned checked addition throws for 4294967295u + 1, while the unchecked form wraps to
        /// 0. As in Multiply, the int cast sits outside the checked expression, so a uint sum above
        /// int.MaxValue is stored as a negative int.
        /// </summary>
        public static RuntimeValue Add(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint x = left.AsUInt32();
                uint y = right.AsUInt32();
                result = checkOverflow ? (int)checked(x + y) : (int)(x + y);
            }
            else
            {
                int x = left.AsInt32();
                int y = right.AsInt32();
                result = checkOverflow ? checked(x + y) : x + y;
            }
            return new IntValue(result);
        }

        /// <summary>
        /// Passes the same bits, reinterpreted as uint, to a new UInt32Value, so a qx of -1 is
        /// handed over as 4294967295.
        /// </summary>
        public override RuntimeValue Identity()
        {
            return new UInt32Value((uint)qx);
        }

        public static RuntimeValue BitwiseOr(RuntimeValue left, RuntimeValue right)
        {
            return new IntValue(left.AsInt32() | right.AsInt32());
        }

        /// <summary>
        /// Masking keeps the count within 0 to 31, so a count of 33 shifts by 1. The unsigned
        /// branch shifts in zeros and the signed branch copies the sign bit: -8 by 1 gives
        /// 2147483644 unsigned and -4 signed.
        /// </summary>
        public static RuntimeValue ShiftRight(RuntimeValue left, RuntimeValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint x = left.AsUInt32();
                int count = right.AsInt32();
                return new IntValue((int)(x >> (count & 31)));
            }
            int value = left.AsInt32();
            int shift = right.AsInt32();
            return new IntValue(value >> (shift & 31));
        }

        /// <summary>
        /// The int constructor of IntPtr sign-extends in a 64-bit process, so -1 stays -1 rather
        /// than becoming 4294967295.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            return new IntPtr(qx);
        }

        public static RuntimeValue OnesComplement(RuntimeValue operand)
        {
            return new IntValue(~operand.AsInt32());
        }

        public static RuntimeValue BitwiseXor(RuntimeValue left, RuntimeValue right)
        {
            return new IntValue(left.AsInt32() ^ right.AsInt32());
        }

        public override char AsChar()
        {
            return (char)qx;
        }

        /// <summary>
        /// In the default unchecked context, negating int.MinValue wraps back to int.MinValue.
        /// </summary>
        public static RuntimeValue Negate(RuntimeValue operand)
        {
            return new IntValue(-operand.AsInt32());
        }

        public override double AsDouble()
        {
            return qx;
        }

        /// <summary>
        /// Widens through uint, which zero-extends, so -1 gives 4294967295 here while AsInt64 keeps
        /// -1.
        /// </summary>
        public override ulong AsUInt64()
        {
            return (uint)qx;
        }

        public IntValue(int a)
        {
            qx = a;
        }
    }

    private sealed partial class Int64Value : ElementKey
    {
        /// <summary>
        /// The same three result codes as IntValue; Compare returns them in an IntValue.
        /// </summary>
        private const int ComparisonLess = 2;
        private const int ComparisonEqual = 8;
        private const int ComparisonGreater = 32;

        /// <summary>
        /// The held 64-bit number. The narrowing overrides keep only its low bits: for 4294967297,
        /// AsInt32 gives 1.
        /// </summary>
        private long value;

        /// <summary>
        /// Masking keeps the count within 0 to 63, so 65 shifts by 1. The unsigned branch shifts in
        /// zeros, and the signed branch keeps the sign.
        /// </summary>
        public static RuntimeValue ShiftRight(RuntimeValue left, RuntimeValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong x = left.AsUInt64();
                int count = right.AsInt32();
                return new Int64Value((long)(x >> (count & 63)));
            }
            long number = left.AsInt64();
            int shift = right.AsInt32();
            return new Int64Value(number >> (shift & 63));
        }

        /// <summary>
        /// With 4-byte pointers, the value is first cut to its low 32 bits, so -1 becomes
        /// 0xFFFFFFFF. Without the cut, the UIntPtr(ulong) constructor would throw
        /// OverflowException for any value above uint.MaxValue in a 32-bit process.
        /// </summary>
        public override UIntPtr ToUIntPtr()
        {
            long raw = UIntPtr.Size != 4 ? value : (uint)value;
            return new UIntPtr((ulong)raw);
        }

        public static RuntimeValue BitwiseAnd(RuntimeValue left, RuntimeValue right)
        {
            return new Int64Value(left.AsInt64() & right.AsInt64());
        }

        /// <summary>
        /// Same checked rule as the 32-bit version: the check tests the ulong or long range, and
        /// the cast to long lies outside the checked expression.
        /// </summary>
        public static RuntimeValue Multiply(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong x = left.AsUInt64();
                ulong y = right.AsUInt64();
                result = checkOverflow ? (long)checked(x * y) : (long)(x * y);
            }
            else
            {
                long x = left.AsInt64();
                long y = right.AsInt64();
                result = checkOverflow ? checked(x * y) : x * y;
            }
            return new Int64Value(result);
        }

        /// <summary>
        /// The result is an IntValue, not an Int64Value, because it is only one of the three codes.
        /// Equality is tested first, so x &lt;= y later means x &lt; y.
        /// </summary>
        public static RuntimeValue Compare(RuntimeValue left, RuntimeValue right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                ulong x = left.AsUInt64();
                ulong y = right.AsUInt64();
                result = x == y ? ComparisonEqual : (x <= y ? ComparisonLess : ComparisonGreater);
            }
            else
            {
                long x = left.AsInt64();
                long y = right.AsInt64();
                result = x == y ? ComparisonEqual : (x <= y ? ComparisonLess : ComparisonGreater);
            }
            return new IntValue(result);
        }

        public override ushort AsUInt16()
        {
            return (ushort)value;
        }

        public override byte AsByte()
        {
            return (byte)value;
        }

        public override int AsInt32()
        {
            return (int)value;
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException. Unsigned reads treat negative values as
        /// large ulongs before dividing.
        /// </summary>
        public static RuntimeValue Divide(RuntimeValue left, RuntimeValue right, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong x = left.AsUInt64();
                ulong y = right.AsUInt64();
                result = (long)(x / y);
            }
            else
            {
                long x = left.AsInt64();
                long y = right.AsInt64();
                result = x / y;
            }
            return new Int64Value(result);
        }

        public override sbyte AsSByte()
        {
            return (sbyte)value;
        }

        public override long AsInt64()
        {
            return value;
        }

        public override float AsSingle()
        {
            return value;
        }

        public override double AsDouble()
        {
            return value;
        }

        public override object GetValue()
        {
            return value;
        }

        public static RuntimeValue BitwiseXor(RuntimeValue left, RuntimeValue right)
        {
            return new Int64Value(left.AsInt64() ^ right.AsInt64());
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException in either branch. A negative dividend keeps
        /// its sign in the signed branch, so -7 % 3 is -1.
        /// </summary>
        public static RuntimeValue Remainder(RuntimeValue left, RuntimeValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong x = left.AsUInt64();
                ulong y = right.AsUInt64();
                return new Int64Value((long)(x % y));
            }
            long dividend = left.AsInt64();
            long divisor = right.AsInt64();
            return new Int64Value(dividend % divisor);
        }

        public override uint AsUInt32()
        {
            return (uint)value;
        }

        public override char AsChar()
        {
            return (char)value;
        }

        public override short AsInt16()
        {
            return (short)value;
        }

        /// <summary>
        /// Takes no isUnsigned flag because a left shift produces the same bits for signed and
        /// unsigned input. The count is masked to 0 to 63, so 1 shifted by 64 stays 1.
        /// </summary>
        public static RuntimeValue ShiftLeft(RuntimeValue left, RuntimeValue right)
        {
            long number = left.AsInt64();
            int shift = right.AsInt32();
            return new Int64Value(number << (shift & 63));
        }

        /// <summary>
        /// Unsigned checked 3 - 5 throws OverflowException. Unchecked, it wraps to
        /// 18446744073709551614, which the long cast turns into -2.
        /// </summary>
        public static RuntimeValue Subtract(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong x = left.AsUInt64();
                ulong y = right.AsUInt64();
                result = checkOverflow ? (long)checked(x - y) : (long)(x - y);
            }
            else
            {
                long x = left.AsInt64();
                long y = right.AsInt64();
                result = checkOverflow ? checked(x - y) : x - y;
            }
            return new Int64Value(result);
        }

        /// <summary>
        /// Any nonzero value, including negative ones, counts as true.
        /// </summary>
        public override bool AsBoolean()
        {
            return value != 0;
        }

        public override RuntimeValue Clone()
        {
            return new Int64Value(value);
        }

        /// <summary>
        /// Unsigned checked addition throws once the ulong sum overflows. Unchecked, ulong.MaxValue
        /// + 1 wraps to 0.
        /// </summary>
        public static RuntimeValue Add(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong x = left.AsUInt64();
                ulong y = right.AsUInt64();
                result = checkOverflow ? (long)checked(x + y) : (long)(x + y);
            }
            else
            {
                long x = left.AsInt64();
                long y = right.AsInt64();
                result = checkOverflow ? checked(x + y) : x + y;
            }
            return new Int64Value(result);
        }

        public static RuntimeValue OnesComplement(RuntimeValue operand)
        {
            return new Int64Value(~operand.AsInt64());
        }

        /// <summary>
        /// In the default unchecked context, negating long.MinValue yields long.MinValue again.
        /// </summary>
        public static RuntimeValue Negate(RuntimeValue operand)
        {
            return new Int64Value(-operand.AsInt64());
        }

        public static RuntimeValue BitwiseOr(RuntimeValue left, RuntimeValue right)
        {
            return new Int64Value(left.AsInt64() | right.AsInt64());
        }

        /// <summary>
        /// Builds the pointer from the result of ToIntPtr, so its width and any narrowing follow
        /// that method.
        /// </summary>
        public override unsafe void* AsPointer()
        {
            IntPtr result = ToIntPtr();
            return result.ToPointer();
        }
    }
}
