/*
 * Defines two interpreter stack values, one holding a 64-bit integer and one holding a
 * single-precision float, which read their value back as other primitive types through overridden
 * accessors. The accessors mostly truncate or reinterpret without overflow checks, while
 * ChangeType does checked conversions to a requested type, and its unsigned flag decides whether
 * the stored bits are read as unsigned first. The static operators read both operands through the
 * StackValue accessors and return a new value object instead of changing either operand. Compare
 * returns its result as an Int32Value holding 4, 64 or 1.
 */
using System;

public partial class ILInterpreter
{
    private sealed partial class Int64Value : EmptyValueReader
    {
        public override object ChangeType(Type tp, bool unsigned)
        {
            // Pointer targets are handled before the type-code switch. In this checked context,
            // the unsigned path throws OverflowException for a negative value at the ulong step,
            // so -1 never reaches IntPtr.
            if (tp == typeof(IntPtr))
                return new IntPtr(unsigned ? checked((long)(ulong)int64Value) : int64Value);
            if (tp == typeof(UIntPtr))
                return new UIntPtr(unsigned ? unchecked((ulong)int64Value) : checked((ulong)int64Value));

            switch (Type.GetTypeCode(tp))
            {
                case TypeCode.SByte:
                    return unsigned ? checked((sbyte)(ulong)int64Value) : checked((sbyte)int64Value);
                case TypeCode.Int16:
                    return unsigned ? checked((short)(ulong)int64Value) : checked((short)int64Value);
                case TypeCode.Int32:
                    return unsigned ? checked((int)(ulong)int64Value) : checked((int)int64Value);
                case TypeCode.Int64:
                    return unsigned ? checked((long)(ulong)int64Value) : int64Value;
                case TypeCode.Byte:
                    return unsigned ? checked((byte)(ulong)int64Value) : checked((byte)int64Value);
                case TypeCode.UInt16:
                    return unsigned ? checked((ushort)(uint)int64Value) : checked((ushort)int64Value);
                case TypeCode.UInt32:
                    return unsigned ? checked((uint)(ulong)int64Value) : checked((uint)int64Value);
                case TypeCode.UInt64:
                    return unsigned ? unchecked((ulong)int64Value) : checked((ulong)int64Value);
                case TypeCode.Double:
                    // Unsigned reads the bits as ulong first, so -1 becomes 18446744073709551615.0
                    // rather than -1.0.
                    return unsigned ? (double)unchecked((ulong)int64Value) : (double)int64Value;
            }
            // Any type code not listed above, such as Single, Boolean, Char or Decimal, ends here.
            throw new ArgumentException();
        }

        public static StackValue BitwiseXor(StackValue left, StackValue right)
        {
            // When the operands are Int64Value, their longs are combined bit by bit and the result
            // is a new Int64Value.
            return new Int64Value(left.AsInt64() ^ right.AsInt64());
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        public override unsafe void* AsPointer()
        {
            // Goes through AsIntPtr, so a 32-bit process gets the same truncated address that
            // AsIntPtr produces.
            return AsIntPtr().ToPointer();
        }

        public static StackValue OnesComplement(StackValue operand)
        {
            return new Int64Value(~operand.AsInt64());
        }

        public override bool ReadBoolean()
        {
            // Any nonzero value, negative included, reads as true.
            return int64Value != 0L;
        }

        public static StackValue Compare(StackValue left, StackValue right, bool unsigned)
        {
            // Results are 4 for equal, 64 when left is smaller and 1 when left is larger. On
            // Int64Value operands the unsigned path reads -1 as ulong.MaxValue, so -1 compared
            // with 1 gives 1 there and 64 on the signed path.
            int result;
            if (unsigned)
            {
                ulong leftValue = left.AsUInt64();
                ulong rightValue = right.AsUInt64();
                if (leftValue == rightValue)
                    result = 4;
                else if (leftValue < rightValue)
                    result = 64;
                else
                    result = 1;
            }
            else
            {
                long leftValue = left.AsInt64();
                long rightValue = right.AsInt64();
                if (leftValue == rightValue)
                    result = 4;
                else if (leftValue < rightValue)
                    result = 64;
                else
                    result = 1;
            }
            return new Int32Value(result);
        }

        public override sbyte AsSByte()
        {
            return unchecked((sbyte)int64Value);
        }

        public override void SetValue(object value)
        {
            // Mutates this instance in place. Convert.ToInt64 returns 0 for null, rounds a double
            // to the nearest even integer (2.5 gives 2) and throws when the value cannot be
            // converted.
            int64Value = Convert.ToInt64(value);
        }

        public static StackValue BitwiseAnd(StackValue left, StackValue right)
        {
            return new Int64Value(left.AsInt64() & right.AsInt64());
        }

        public static StackValue Negate(StackValue operand)
        {
            return new Int64Value(-operand.AsInt64());
        }

        public override UIntPtr ReadNativeUInt()
        {
            // On 8-byte pointers all 64 bits are kept. On 4-byte pointers only the low 32 bits
            // survive, so 0x1_0000_0005 becomes 5.
            if (UIntPtr.Size != 4)
                return new UIntPtr(unchecked((ulong)int64Value));
            return new UIntPtr(unchecked((ulong)(uint)int64Value));
        }

        public static StackValue ShiftLeft(StackValue value, StackValue shift)
        {
            // The shift count is masked to its low six bits, so a count of 64 leaves the value
            // unchanged and 65 shifts by 1.
            return new Int64Value(value.AsInt64() << (shift.ReadInt32() & 63));
        }

        public override Type GetTargetType()
        {
            return typeof(long);
        }

        public static StackValue BitwiseOr(StackValue left, StackValue right)
        {
            return new Int64Value(left.AsInt64() | right.AsInt64());
        }

        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            long product;
            if (unsigned)
            {
                ulong leftValue = left.AsUInt64();
                ulong rightValue = right.AsUInt64();
                // With checkOverflow, the unsigned product throws OverflowException when it
                // exceeds ulong.MaxValue; either way the ulong bits are stored back as a long.
                product = unchecked((long)(checkOverflow ? checked(leftValue * rightValue) : unchecked(leftValue * rightValue)));
            }
            else
            {
                long leftValue = left.AsInt64();
                long rightValue = right.AsInt64();
                // Without checkOverflow, the signed product wraps, keeping only the low 64 bits.
                product = checkOverflow ? checked(leftValue * rightValue) : unchecked(leftValue * rightValue);
            }
            return new Int64Value(product);
        }

        public override ulong AsUInt64()
        {
            return unchecked((ulong)int64Value);
        }

        public override short AsInt16()
        {
            return unchecked((short)int64Value);
        }

        public override char AsChar()
        {
            return unchecked((char)int64Value);
        }

        public override IntPtr AsIntPtr()
        {
            if (IntPtr.Size == 4)
            {
                // On 32-bit the value is cut to int and sign-extended, so 4294967295 becomes
                // IntPtr -1.
                return new IntPtr(unchecked((long)(int)int64Value));
            }
            return new IntPtr(int64Value);
        }

        public override uint AsUInt32()
        {
            return unchecked((uint)int64Value);
        }

        public override StackValue Clone()
        {
            // Returns a separate instance holding the same long, so a later SetValue on one does
            // not affect the other.
            return new Int64Value(int64Value);
        }

        public static StackValue Remainder(StackValue left, StackValue right, bool unsigned)
        {
            if (unsigned)
            {
                ulong leftValue = left.AsUInt64();
                ulong rightValue = right.AsUInt64();
                // Integer remainder by zero throws DivideByZeroException on both the unsigned and
                // the signed path.
                return new Int64Value(unchecked((long)(leftValue % rightValue)));
            }
            return new Int64Value(left.AsInt64() % right.AsInt64());
        }

        public override float ReadSingle()
        {
            // Implicit long-to-float conversion rounds large values, so 16777217 reads as
            // 16777216.
            return int64Value;
        }
    }

    private sealed partial class FloatValue : EmptyValueReader
    {
        /// <summary>
        /// The only state of this value; SetValue overwrites it in place.
        /// </summary>
        private float floatValue;

        public override ushort AsUInt16()
        {
            // Unchecked float-to-integer conversions drop the fraction toward zero (3.7f gives 3),
            // and give an unspecified result for NaN or out-of-range values.
            return unchecked((ushort)floatValue);
        }

        public override uint AsUInt32()
        {
            return unchecked((uint)floatValue);
        }

        public override IntPtr AsIntPtr()
        {
            if (IntPtr.Size == 4)
            {
                return new IntPtr(unchecked((long)(int)floatValue));
            }
            return new IntPtr(unchecked((long)floatValue));
        }

        public override UIntPtr ReadNativeUInt()
        {
            if (IntPtr.Size != 4)
                return new UIntPtr(unchecked((ulong)floatValue));
            return new UIntPtr(unchecked((ulong)(uint)floatValue));
        }

        public override StackValue Clone()
        {
            return new FloatValue(floatValue);
        }

        public override sbyte AsSByte()
        {
            return unchecked((sbyte)floatValue);
        }

        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            // When unsigned is set, each operand is passed through Unwrap before being read as a
            // float. Float subtraction yields Infinity or NaN rather than throwing.
            float leftValue = (unsigned ? left.Unwrap() : left).ReadSingle();
            float rightValue = (unsigned ? right.Unwrap() : right).ReadSingle();
            return new FloatValue(leftValue - rightValue);
        }

        public override double ReadDouble()
        {
            return floatValue;
        }

        public override void SetValue(object value)
        {
            floatValue = Convert.ToSingle(value);
        }

        public override Type GetTargetType()
        {
            return typeof(float);
        }

        public override object ChangeType(Type tp, bool unsigned)
        {
            // These conversions are checked, so NaN, infinities and out-of-range values throw
            // OverflowException, while fractions are truncated toward zero.
            if (tp == typeof(IntPtr))
                return new IntPtr(checked((long)floatValue));
            if (tp == typeof(UIntPtr))
                return new UIntPtr(checked((ulong)floatValue));

            switch (Type.GetTypeCode(tp))
            {
                case TypeCode.SByte:
                    // The unsigned path goes through uint, so a negative float such as -1f throws
                    // here even though it fits in sbyte.
                    return unsigned ? checked((sbyte)(uint)floatValue) : checked((sbyte)floatValue);
                case TypeCode.Int16:
                    return unsigned ? checked((short)(uint)floatValue) : checked((short)floatValue);
                case TypeCode.Int32:
                    return checked((int)floatValue);
                case TypeCode.Byte:
                    return checked((byte)floatValue);
                case TypeCode.UInt16:
                    return checked((ushort)floatValue);
                case TypeCode.UInt32:
                    return checked((uint)floatValue);
                case TypeCode.UInt64:
                    return checked((ulong)floatValue);
            }
            // Types not listed above, including Int64, Double and Single, throw ArgumentException.
            throw new ArgumentException();
        }

        public override int ReadInt32()
        {
            return unchecked((int)floatValue);
        }

        public override byte AsByte()
        {
            return unchecked((byte)floatValue);
        }

        public static StackValue Compare(StackValue left, StackValue right, bool unsigned)
        {
            float leftValue = (unsigned ? left.Unwrap() : left).ReadSingle();
            float rightValue = (unsigned ? right.Unwrap() : right).ReadSingle();
            int result;
            // Any NaN operand makes both tests false, so it falls through to 64, the same result
            // as "less than".
            if (leftValue == rightValue)
                result = 4;
            else if (leftValue > rightValue)
                result = 1;
            else
                result = 64;
            return new Int32Value(result);
        }

        public override object GetValue()
        {
            return floatValue;
        }

        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            float leftValue = (unsigned ? left.Unwrap() : left).ReadSingle();
            float rightValue = (unsigned ? right.Unwrap() : right).ReadSingle();
            return new FloatValue(leftValue * rightValue);
        }

        public override short AsInt16()
        {
            return unchecked((short)floatValue);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Single;
        }

        public override bool ReadBoolean()
        {
            // Convert.ToBoolean returns true for any nonzero float, NaN included, and false only
            // for 0 and -0.
            return Convert.ToBoolean(floatValue);
        }

        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            // Operands are read the same way as in Subtract. An overflowing sum becomes Infinity
            // instead of throwing.
            float leftValue = (unsigned ? left.Unwrap() : left).ReadSingle();
            float rightValue = (unsigned ? right.Unwrap() : right).ReadSingle();
            return new FloatValue(leftValue + rightValue);
        }

        public override ulong AsUInt64()
        {
            return unchecked((ulong)floatValue);
        }
    }
}
