/*
 * Defines two private nested accessors, IntValue and Int64Value, each holding a signed 32- or
 * 64-bit integer that can be read back as other primitive types. Their static helpers read both
 * operands through the IValueAccessor conversion methods, so any accessor can be an operand. The
 * result is wrapped in a new accessor of the same width. The isUnsigned flag makes a helper read
 * its operands as uint or ulong before operating, and checkOverflow switches Add, Subtract and
 * Multiply to checked arithmetic. Every result is stored back as the signed bit pattern.
 */
using System;

public partial class ValueAccessors
{
    private sealed partial class IntValue : ValueAccessorBase
    {
        private const int EqualFlag = 64;
        private const int LessFlag = 8;
        private const int GreaterFlag = 16;

        /// <summary>
        /// Compares the two operands and returns a new IntValue holding one of the three flag
        /// constants. Equality is tested first, so the &lt;= below acts as a strict less-than.
        /// Example: for -1 and 1, the unsigned path compares 4294967295 with 1 and yields
        /// GreaterFlag, while the signed path yields LessFlag.
        /// </summary>
        public static IValueAccessor ConditionalSelect(IValueAccessor left, IValueAccessor right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint l = left.AsUInt32();
                uint r = right.AsUInt32();
                if (l == r)
                {
                    result = EqualFlag;
                }
                else
                {
                    result = l <= r ? LessFlag : GreaterFlag;
                }
            }
            else
            {
                int l = left.AsInt32();
                int r = right.AsInt32();
                if (l == r)
                {
                    result = EqualFlag;
                }
                else
                {
                    result = l <= r ? LessFlag : GreaterFlag;
                }
            }
            return new IntValue(result);
        }

        /// <summary>
        /// Reinterprets the same 32 bits as unsigned rather than converting the value, so -1
        /// becomes a UIntValue of 4294967295.
        /// </summary>
        public override IValueAccessor Unwrap()
        {
            return new UIntValue((uint)number);
        }

        public override byte AsByte()
        {
            return (byte)number;
        }

        public override bool AsBoolean()
        {
            return number != 0;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int32;
        }

        public static IValueAccessor BitwiseOr(IValueAccessor left, IValueAccessor right)
        {
            return new IntValue(left.AsInt32() | right.AsInt32());
        }

        /// <summary>
        /// Keeps only the low 16 bits, so 65537 becomes 1.
        /// </summary>
        public override ushort AsUInt16()
        {
            return (ushort)number;
        }

        /// <summary>
        /// Both paths throw DivideByZeroException when the divisor is zero. The unsigned path
        /// divides the uint readings and casts the quotient back to int bits.
        /// </summary>
        public static IValueAccessor Divide(IValueAccessor left, IValueAccessor right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                result = (int)(left.AsUInt32() / right.AsUInt32());
            }
            else
            {
                result = left.AsInt32() / right.AsInt32();
            }
            return new IntValue(result);
        }

        /// <summary>
        /// Returns a new accessor with the current value, so later SetValue calls on either object
        /// do not affect the other.
        /// </summary>
        public override IValueAccessor Dereference()
        {
            return new IntValue(number);
        }

        /// <summary>
        /// Has no checkOverflow parameter, so negation never goes through a checked expression
        /// here.
        /// </summary>
        public static IValueAccessor Negate(IValueAccessor value)
        {
            return new IntValue(-value.AsInt32());
        }

        public override object AsObject()
        {
            return number;
        }

        /// <summary>
        /// In the unsigned checked path, any r greater than l throws, even when the signed result
        /// would fit. For example, 1 - 2 throws there, but gives -1 when checkOverflow is false.
        /// </summary>
        public static IValueAccessor Subtract(IValueAccessor left, IValueAccessor right, bool checkOverflow, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint l = left.AsUInt32();
                uint r = right.AsUInt32();
                result = checkOverflow ? (int)checked(l - r) : (int)(l - r);
            }
            else
            {
                int l = left.AsInt32();
                int r = right.AsInt32();
                result = checkOverflow ? checked(l - r) : l - r;
            }
            return new IntValue(result);
        }

        /// <summary>
        /// Only the low five bits of the shift count are used, so a count of 33 shifts by 1.
        /// </summary>
        public static IValueAccessor ShiftLeft(IValueAccessor value, IValueAccessor amount)
        {
            return new IntValue(value.AsInt32() << (amount.AsInt32() & 31));
        }

        public override long AsInt64()
        {
            return number;
        }

        public override char AsChar()
        {
            return (char)number;
        }

        /// <summary>
        /// Only the multiplication is inside checked; the cast of the uint product back to int is
        /// not. Example: 65536 * 65536 as uint throws when checkOverflow is true and yields 0
        /// otherwise.
        /// </summary>
        public static IValueAccessor Multiply(IValueAccessor left, IValueAccessor right, bool checkOverflow, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint l = left.AsUInt32();
                uint r = right.AsUInt32();
                result = checkOverflow ? (int)checked(l * r) : (int)(l * r);
            }
            else
            {
                int l = left.AsInt32();
                int r = right.AsInt32();
                result = checkOverflow ? checked(l * r) : l * r;
            }
            return new IntValue(result);
        }

        /// <summary>
        /// Goes through uint first, so the value is zero-extended: -1 reads as 4294967295, not as
        /// the 64-bit all-ones value.
        /// </summary>
        public override ulong AsUInt64()
        {
            return (uint)number;
        }

        public override sbyte AsSByte()
        {
            return (sbyte)number;
        }

        public static IValueAccessor Xor(IValueAccessor left, IValueAccessor right)
        {
            return new IntValue(left.AsInt32() ^ right.AsInt32());
        }

        /// <summary>
        /// Values above 2^24 in magnitude can lose precision; 16777217 reads back as 16777216.
        /// </summary>
        public override float AsSingle()
        {
            return number;
        }

        /// <summary>
        /// Convert.ToInt32 throws OverflowException for values outside the int range. Fractional
        /// inputs are rounded rather than truncated.
        /// </summary>
        public override void SetValue(object value)
        {
            number = Convert.ToInt32(value);
        }

        public override uint AsUInt32()
        {
            return (uint)number;
        }

        public override UIntPtr AsNativeUnsignedInt()
        {
            return new UIntPtr((uint)number);
        }

        /// <summary>
        /// The unsigned path shifts the uint reading, so zeros fill from the left. The signed path
        /// copies the sign bit. Example: -8 shifted by 1 gives 2147483644 unsigned and -4 signed.
        /// </summary>
        public static IValueAccessor ShiftRight(IValueAccessor value, IValueAccessor amount, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint unsignedValue = value.AsUInt32();
                return new IntValue((int)(unsignedValue >> (amount.AsInt32() & 31)));
            }
            return new IntValue(value.AsInt32() >> (amount.AsInt32() & 31));
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException in both paths. The signed result takes the
        /// sign of the left operand, so -7 % 2 is -1.
        /// </summary>
        public static IValueAccessor Remainder(IValueAccessor left, IValueAccessor right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                return new IntValue((int)(left.AsUInt32() % right.AsUInt32()));
            }
            return new IntValue(left.AsInt32() % right.AsInt32());
        }

        public static IValueAccessor OnesComplement(IValueAccessor value)
        {
            return new IntValue(~value.AsInt32());
        }

        public override IntPtr AsNativeInt()
        {
            return new IntPtr(number);
        }

        public override int AsInt32()
        {
            return number;
        }

        public override double AsDouble()
        {
            return number;
        }

        /// <summary>
        /// In the unsigned checked path, 4294967295 + 1 throws; unchecked, it wraps to 0.
        /// </summary>
        public static IValueAccessor Add(IValueAccessor left, IValueAccessor right, bool checkOverflow, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint l = left.AsUInt32();
                uint r = right.AsUInt32();
                result = checkOverflow ? (int)checked(l + r) : (int)(l + r);
            }
            else
            {
                int l = left.AsInt32();
                int r = right.AsInt32();
                result = checkOverflow ? checked(l + r) : l + r;
            }
            return new IntValue(result);
        }

        public static IValueAccessor And(IValueAccessor left, IValueAccessor right)
        {
            return new IntValue(left.AsInt32() & right.AsInt32());
        }
    }

    private sealed partial class Int64Value : ValueAccessorBase
    {
        /// <summary>
        /// The only state of this accessor; every conversion and copy reads this field.
        /// </summary>
        private long longValue;

        public override sbyte AsSByte()
        {
            return (sbyte)longValue;
        }

        public override Type GetRuntimeType()
        {
            return typeof(long);
        }

        /// <summary>
        /// Returns a new Int64Value with the same value, so the copy and the original change
        /// independently.
        /// </summary>
        public override IValueAccessor Dereference()
        {
            return new Int64Value(longValue);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        public override ushort AsUInt16()
        {
            return (ushort)longValue;
        }

        public static IValueAccessor OnesComplement(IValueAccessor value)
        {
            return new Int64Value(~value.AsInt64());
        }

        /// <summary>
        /// The unsigned path multiplies the ulong readings, so checked overflow is judged against
        /// the ulong range rather than the long range.
        /// </summary>
        public static IValueAccessor Multiply(IValueAccessor left, IValueAccessor right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong l = left.AsUInt64();
                ulong r = right.AsUInt64();
                result = checkOverflow ? (long)checked(l * r) : (long)(l * r);
            }
            else
            {
                long l = left.AsInt64();
                long r = right.AsInt64();
                result = checkOverflow ? checked(l * r) : l * r;
            }
            return new Int64Value(result);
        }

        public static IValueAccessor Xor(IValueAccessor left, IValueAccessor right)
        {
            return new Int64Value(left.AsInt64() ^ right.AsInt64());
        }

        public override char AsChar()
        {
            return (char)longValue;
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException in either path. The unsigned path treats
        /// negative operands as large ulong values before taking the remainder.
        /// </summary>
        public static IValueAccessor Remainder(IValueAccessor left, IValueAccessor right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong l = left.AsUInt64();
                ulong r = right.AsUInt64();
                return new Int64Value((long)(l % r));
            }
            return new Int64Value(left.AsInt64() % right.AsInt64());
        }

        /// <summary>
        /// Magnitudes above 2^53 can lose precision when widened to double.
        /// </summary>
        public override double AsDouble()
        {
            return longValue;
        }

        public override byte AsByte()
        {
            return (byte)longValue;
        }

        /// <summary>
        /// Convert.ToInt64 throws OverflowException for values outside the long range.
        /// </summary>
        public override void SetValue(object value)
        {
            longValue = Convert.ToInt64(value);
        }

        public override uint AsUInt32()
        {
            return (uint)longValue;
        }

        public static IValueAccessor BitwiseOr(IValueAccessor left, IValueAccessor right)
        {
            return new Int64Value(left.AsInt64() | right.AsInt64());
        }

        /// <summary>
        /// Reinterprets the 64 bits as unsigned, so -1 becomes the largest ulong.
        /// </summary>
        public override IValueAccessor Unwrap()
        {
            return new ULongValue((ulong)longValue);
        }

        /// <summary>
        /// The count is masked to its low six bits, so 64 shifts by 0 and 65 by 1. The unsigned
        /// path fills from the left with zeros.
        /// </summary>
        public static IValueAccessor ShiftRight(IValueAccessor value, IValueAccessor amount, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong unsignedValue = value.AsUInt64();
                return new Int64Value((long)(unsignedValue >> (amount.AsInt32() & 63)));
            }
            return new Int64Value(value.AsInt64() >> (amount.AsInt32() & 63));
        }

        /// <summary>
        /// In the unsigned checked path, a right operand larger than the left throws, as in the
        /// 32-bit version.
        /// </summary>
        public static IValueAccessor Subtract(IValueAccessor left, IValueAccessor right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong l = left.AsUInt64();
                ulong r = right.AsUInt64();
                result = checkOverflow ? (long)checked(l - r) : (long)(l - r);
            }
            else
            {
                long l = left.AsInt64();
                long r = right.AsInt64();
                result = checkOverflow ? checked(l - r) : l - r;
            }
            return new Int64Value(result);
        }

        /// <summary>
        /// Builds the pointer from AsNativeInt, so on a 32-bit process only the low 32 bits of the
        /// value survive.
        /// </summary>
        public override unsafe void* AsPointer()
        {
            return AsNativeInt().ToPointer();
        }

        /// <summary>
        /// On a 32-bit process, the (int) cast keeps only the low 32 bits instead of letting the
        /// IntPtr constructor receive a value it cannot hold.
        /// </summary>
        public override IntPtr AsNativeInt()
        {
            if (IntPtr.Size != 4)
            {
                return new IntPtr(longValue);
            }
            return new IntPtr((int)longValue);
        }

        public static IValueAccessor Negate(IValueAccessor value)
        {
            return new Int64Value(-value.AsInt64());
        }

        public static IValueAccessor Add(IValueAccessor left, IValueAccessor right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong l = left.AsUInt64();
                ulong r = right.AsUInt64();
                result = checkOverflow ? (long)checked(l + r) : (long)(l + r);
            }
            else
            {
                long l = left.AsInt64();
                long r = right.AsInt64();
                result = checkOverflow ? checked(l + r) : l + r;
            }
            return new Int64Value(result);
        }

        public override bool AsBoolean()
        {
            return longValue != 0;
        }

        /// <summary>
        /// On a 32-bit process, the value is first cut to its low 32 bits as uint, so it fits the
        /// native size. On a 64-bit process, a negative value is reinterpreted as a large ulong.
        /// </summary>
        public override UIntPtr AsNativeUnsignedInt()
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
        /// Operands are read with AsInt64, so a 32-bit accessor operand is widened before the
        /// bitwise and.
        /// </summary>
        public static IValueAccessor And(IValueAccessor left, IValueAccessor right)
        {
            return new Int64Value(left.AsInt64() & right.AsInt64());
        }

        public override long AsInt64()
        {
            return longValue;
        }
    }
}
