/*
 * Two nested value classes hold a 32-bit (field ol) or 64-bit (field longValue) integer and expose
 * it through typed conversion overrides and static arithmetic, bitwise, shift and comparison
 * helpers over Operand arguments. Each static helper reads its operands through AsInt32/AsUInt32
 * or AsInt64/AsUInt64, computes, and wraps the result in a new value object rather than changing
 * an existing one. Where present, isUnsigned makes the helper read the operands as unsigned,
 * compute, and store the result back in the signed field. checkOverflow switches to checked
 * arithmetic, which throws OverflowException instead of wrapping. Comparisons return an Int32Value
 * code: 4 for equal, 8 for less, 32 for greater.
 */
using System;

public partial class Accessors
{
    private sealed partial class Int32Value : EmptyValue
    {
        /// <summary>
        /// The unsigned path adds as uint and casts back, so 0xFFFFFFFF + 1 gives 0 unchecked and
        /// throws OverflowException when checkOverflow is set. The signed path wraps int.MaxValue +
        /// 1 to int.MinValue when unchecked.
        /// </summary>
        public static Operand AddWithFlags(Operand left, Operand right, bool checkOverflow, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint a = left.AsUInt32();
                uint b = right.AsUInt32();
                uint sum = checkOverflow ? checked(a + b) : a + b;
                return new Int32Value((int)sum);
            }

            int x = left.AsInt32();
            int y = right.AsInt32();
            int result = checkOverflow ? checked(x + y) : x + y;
            return new Int32Value(result);
        }

        public override UIntPtr AsNativeUInt()
        {
            // Casting to uint first zero-extends, so an ol of -1 becomes 0xFFFFFFFF instead of a
            // sign-extended native value.
            return new UIntPtr((uint)ol);
        }

        public static Operand BitwiseXor(Operand left, Operand right)
        {
            int a = left.AsInt32();
            int b = right.AsInt32();
            return new Int32Value(a ^ b);
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException on both paths. Reading as unsigned changes
        /// the result: -8 read as 4294967288, divided by 2, gives 2147483644 instead of -4.
        /// </summary>
        public static Operand Divide(Operand left, Operand right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint a = left.AsUInt32();
                uint b = right.AsUInt32();
                return new Int32Value((int)(a / b));
            }

            int x = left.AsInt32();
            int y = right.AsInt32();
            return new Int32Value(x / y);
        }

        public override sbyte AsSByte()
        {
            // Keeps only the low 8 bits, so 300 becomes 44.
            return (sbyte)ol;
        }

        public static Operand Negate(Operand value)
        {
            // Negating int.MinValue in unchecked arithmetic gives int.MinValue back.
            return new Int32Value(-value.AsInt32());
        }

        public override IntPtr ToIntPtr()
        {
            // Unlike AsNativeUInt, this keeps the sign, so -1 stays -1 as a native integer.
            return new IntPtr(ol);
        }

        public override ushort AsUInt16()
        {
            return (ushort)ol;
        }

        public override uint AsUInt32()
        {
            return (uint)ol;
        }

        public static Operand BitwiseOr(Operand left, Operand right)
        {
            int a = left.AsInt32();
            int b = right.AsInt32();
            return new Int32Value(a | b);
        }

        public override Type AsType()
        {
            return typeof(int);
        }

        public override void SetValue(object value)
        {
            ol = Convert.ToInt32(value);
        }

        public override byte AsByte()
        {
            return (byte)ol;
        }

        /// <summary>
        /// A zero divisor throws. On the signed path the sign follows the dividend: -7 % 3 is -1.
        /// On the unsigned path, -7 is read as 4294967289, so the same call gives 1.
        /// </summary>
        public static Operand Remainder(Operand left, Operand right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint a = left.AsUInt32();
                uint b = right.AsUInt32();
                return new Int32Value((int)(a % b));
            }

            int x = left.AsInt32();
            int y = right.AsInt32();
            return new Int32Value(x % y);
        }

        public override short AsInt16()
        {
            return (short)ol;
        }

        public override double AsDouble()
        {
            return ol;
        }

        /// <summary>
        /// The count is masked to 0..31, so a count of 33 shifts by 1 and a negative count uses its
        /// low five bits.
        /// </summary>
        public static Operand ShiftLeft(Operand left, Operand right)
        {
            int value = left.AsInt32();
            int count = right.AsInt32();
            return new Int32Value(value << (count & 31));
        }

        public override bool AsBoolean()
        {
            // Any nonzero value, including negative ones, counts as true.
            return ol != 0;
        }

        public override Operand AsValue()
        {
            // Reinterprets the bits as unsigned, so -1 becomes the UInt32Number 4294967295.
            return new UInt32Number((uint)ol);
        }

        public override ulong AsUInt64()
        {
            // Goes through uint, so the value is zero-extended: -1 gives 4294967295, not
            // ulong.MaxValue.
            return (uint)ol;
        }

        public override Operand Dereference()
        {
            // Returns a separate object with the same number, so a later SetValue on either one
            // does not affect the other.
            return new Int32Value(ol);
        }

        /// <summary>
        /// Unsigned mode is a logical shift that fills with zeros, and signed mode is arithmetic:
        /// -8 &gt;&gt; 1 is -4, while 0xFFFFFFF8 read as unsigned gives 0x7FFFFFFC. Both mask the
        /// count to 0..31.
        /// </summary>
        public static Operand ShiftRight(Operand left, Operand right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint unsignedValue = left.AsUInt32();
                int unsignedCount = right.AsInt32();
                return new Int32Value((int)(unsignedValue >> (unsignedCount & 31)));
            }

            int value = left.AsInt32();
            int count = right.AsInt32();
            return new Int32Value(value >> (count & 31));
        }

        public static Operand BitwiseAnd(Operand left, Operand right)
        {
            int a = left.AsInt32();
            int b = right.AsInt32();
            return new Int32Value(a & b);
        }

        public override object GetValue()
        {
            // The int is returned boxed as object.
            return ol;
        }

        /// <summary>
        /// Same pattern as AddWithFlags. For example, 65536 * 65536 wraps to 0 unchecked and throws
        /// when checked.
        /// </summary>
        public static Operand Multiply(Operand left, Operand right, bool checkOverflow, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint a = left.AsUInt32();
                uint b = right.AsUInt32();
                uint product = checkOverflow ? checked(a * b) : a * b;
                return new Int32Value((int)product);
            }

            int x = left.AsInt32();
            int y = right.AsInt32();
            int result = checkOverflow ? checked(x * y) : x * y;
            return new Int32Value(result);
        }

        /// <summary>
        /// Equality is tested first, so the later &lt;= acts as a strict less-than. The flag
        /// changes the order: -1 against 1 gives 8 when signed, but 32 when unsigned, because -1 is
        /// read as 4294967295.
        /// </summary>
        public static Operand Compare(Operand left, Operand right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint a = left.AsUInt32();
                uint b = right.AsUInt32();
                if (a == b)
                {
                    result = 4;
                }
                else
                {
                    result = a <= b ? 8 : 32;
                }
            }
            else
            {
                int x = left.AsInt32();
                int y = right.AsInt32();
                if (x == y)
                {
                    result = 4;
                }
                else
                {
                    result = x <= y ? 8 : 32;
                }
            }

            return new Int32Value(result);
        }

        public static Operand OnesComplement(Operand value)
        {
            return new Int32Value(~value.AsInt32());
        }

        public override char AsChar()
        {
            // Keeps the low 16 bits as a UTF-16 code unit.
            return (char)ol;
        }
    }

    private sealed partial class Int64Value : EmptyValue
    {
        /// <summary>
        /// The 64-bit number that every conversion and SetValue of Int64Value reads or replaces.
        /// </summary>
        private long longValue;

        public static Operand Complement(Operand value)
        {
            long number = value.AsInt64();
            // Bitwise NOT equals -x - 1, so 0 becomes -1 and 5 becomes -6.
            return new Int64Value(~number);
        }

        /// <summary>
        /// A zero divisor throws on both paths, and the signed long.MinValue / -1 throws
        /// OverflowException.
        /// </summary>
        public static Operand DivideWithFlags(Operand left, Operand right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong a = left.AsUInt64();
                ulong b = right.AsUInt64();
                return new Int64Value((long)(a / b));
            }

            long x = left.AsInt64();
            long y = right.AsInt64();
            return new Int64Value(x / y);
        }

        /// <summary>
        /// Values beyond 2^53 in magnitude are rounded to the nearest double.
        /// </summary>
        public override double AsDouble()
        {
            return longValue;
        }

        public override ulong AsUInt64()
        {
            return (ulong)longValue;
        }

        public static Operand BitwiseOr(Operand left, Operand right)
        {
            long a = left.AsInt64();
            long b = right.AsInt64();
            return new Int64Value(a | b);
        }

        public override bool AsBoolean()
        {
            return longValue != 0L;
        }

        public static Operand Negate(Operand value)
        {
            long number = value.AsInt64();
            // long.MinValue has no positive counterpart, so negating it in unchecked arithmetic
            // returns long.MinValue.
            return new Int64Value(-number);
        }

        /// <summary>
        /// The isUnsigned flag picks logical or arithmetic shifting. The count is masked to 0..63,
        /// so shifting by 64 leaves the value unchanged.
        /// </summary>
        public static Operand ShiftRightUnsigned(Operand left, Operand right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong unsignedValue = left.AsUInt64();
                int unsignedCount = right.AsInt32();
                return new Int64Value((long)(unsignedValue >> (unsignedCount & 63)));
            }

            long value = left.AsInt64();
            int count = right.AsInt32();
            return new Int64Value(value >> (count & 63));
        }

        public override UIntPtr AsNativeUInt()
        {
            // In a 32-bit process only the low 32 bits are passed, because the UIntPtr(ulong)
            // constructor throws OverflowException there for larger values. In a 64-bit process
            // all 64 bits are reinterpreted, so -1 becomes the maximum native value.
            if (UIntPtr.Size != 4)
            {
                return new UIntPtr((ulong)longValue);
            }

            return new UIntPtr((ulong)(uint)longValue);
        }

        /// <summary>
        /// Unsigned 0 - 1 throws when checked. Unchecked, it gives ulong.MaxValue, which is stored
        /// as -1.
        /// </summary>
        public static Operand Subtract(Operand left, Operand right, bool checkOverflow, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong a = left.AsUInt64();
                ulong b = right.AsUInt64();
                ulong difference = checkOverflow ? checked(a - b) : a - b;
                return new Int64Value((long)difference);
            }

            long x = left.AsInt64();
            long y = right.AsInt64();
            long result = checkOverflow ? checked(x - y) : x - y;
            return new Int64Value(result);
        }

        public override byte AsByte()
        {
            return (byte)longValue;
        }

        public override uint AsUInt32()
        {
            return (uint)longValue;
        }

        /// <summary>
        /// Same signed and unsigned split as Add. Checked mode throws once the true product does
        /// not fit in 64 bits.
        /// </summary>
        public static Operand Multiply(Operand left, Operand right, bool checkOverflow, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong a = left.AsUInt64();
                ulong b = right.AsUInt64();
                ulong product = checkOverflow ? checked(a * b) : a * b;
                return new Int64Value((long)product);
            }

            long x = left.AsInt64();
            long y = right.AsInt64();
            long result = checkOverflow ? checked(x * y) : x * y;
            return new Int64Value(result);
        }

        /// <summary>
        /// Same codes as Int32Value.Compare, and the result is 32-bit even though the operands are
        /// 64-bit. When unsigned, -1 compares as greater than any other value.
        /// </summary>
        public static Operand CompareLongs(Operand left, Operand right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                ulong a = left.AsUInt64();
                ulong b = right.AsUInt64();
                if (a == b)
                {
                    result = 4;
                }
                else
                {
                    result = a <= b ? 8 : 32;
                }
            }
            else
            {
                long x = left.AsInt64();
                long y = right.AsInt64();
                if (x == y)
                {
                    result = 4;
                }
                else
                {
                    result = x <= y ? 8 : 32;
                }
            }

            return new Int32Value(result);
        }

        public override Operand Dereference()
        {
            // A fresh copy, independent of this instance.
            return new Int64Value(longValue);
        }

        public override Type AsType()
        {
            return typeof(long);
        }

        public override void SetValue(object value)
        {
            // Convert.ToInt64 throws if the object cannot be converted or is out of range for
            // long.
            longValue = Convert.ToInt64(value);
        }

        /// <summary>
        /// A zero divisor throws. The unsigned path reads negative operands as large values, just
        /// as DivideWithFlags does.
        /// </summary>
        public static Operand Remainder(Operand left, Operand right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong a = left.AsUInt64();
                ulong b = right.AsUInt64();
                return new Int64Value((long)(a % b));
            }

            long x = left.AsInt64();
            long y = right.AsInt64();
            return new Int64Value(x % y);
        }

        /// <summary>
        /// The count is masked to 0..63, so 1L &lt;&lt; 65 gives 2.
        /// </summary>
        public static Operand ShiftLeft(Operand left, Operand right)
        {
            long value = left.AsInt64();
            int count = right.AsInt32();
            return new Int64Value(value << (count & 63));
        }

        public override ushort AsUInt16()
        {
            return (ushort)longValue;
        }

        public override object GetValue()
        {
            return longValue;
        }

        public override long AsInt64()
        {
            return longValue;
        }

        public static Operand BitwiseAnd(Operand left, Operand right)
        {
            long a = left.AsInt64();
            long b = right.AsInt64();
            return new Int64Value(a & b);
        }

        /// <summary>
        /// Reinterprets the bits, so -1 becomes UInt64Number ulong.MaxValue.
        /// </summary>
        public override Operand AsValue()
        {
            return new UInt64Number((ulong)longValue);
        }

        public override int AsInt32()
        {
            // Keeps the low 32 bits: 0x1_0000_0001 gives 1.
            return (int)longValue;
        }

        public override char AsChar()
        {
            return (char)longValue;
        }

        public override float AsSingle()
        {
            // A float has a 24-bit significand, so 16777217 becomes 16777216.
            return longValue;
        }

        /// <summary>
        /// The unsigned path wraps ulong.MaxValue + 1 to 0 unchecked. The signed path wraps
        /// long.MaxValue + 1 to long.MinValue unchecked. Checked mode throws in both cases.
        /// </summary>
        public static Operand Add(Operand left, Operand right, bool checkOverflow, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong a = left.AsUInt64();
                ulong b = right.AsUInt64();
                ulong sum = checkOverflow ? checked(a + b) : a + b;
                return new Int64Value((long)sum);
            }

            long x = left.AsInt64();
            long y = right.AsInt64();
            long result = checkOverflow ? checked(x + y) : x + y;
            return new Int64Value(result);
        }

        public override short AsInt16()
        {
            return (short)longValue;
        }

        public override sbyte AsSByte()
        {
            return (sbyte)longValue;
        }

        public override unsafe void* AsPointer()
        {
            // The pointer comes from whatever ToIntPtr produces for this value, and callers need
            // an unsafe context to use it.
            IntPtr pointer = ToIntPtr();
            return pointer.ToPointer();
        }
    }
}
