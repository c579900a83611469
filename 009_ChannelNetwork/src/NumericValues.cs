/*
 * Implements 32-bit and 64-bit integer values for an evaluation stack as two DynamicWrapper
 * subclasses, each holding one integer and converting it on demand to other numeric types,
 * pointers and booleans. The static operator methods read both operands through StackItem's
 * virtual As* conversions, so either operand may be any StackItem. They compute in int/uint or
 * long/ulong as the flags select and wrap the result in a new instance. Unsigned paths reinterpret
 * the same bits rather than changing them, and comparisons of either width return a 32-bit wrapper
 * holding 2, 32 or 8.
 */
using System;

public partial class NumericValues
{
    private sealed partial class BinaryOperators : DynamicWrapper
    {
        /// <summary>
        /// Wraps 2 when the operands are equal, 32 when left is smaller and 8 when left is larger.
        /// The unsigned flag decides how the bit patterns order: left -1 and right 1 give 32
        /// signed, but 8 unsigned, because -1 then reads as 4294967295.
        /// </summary>
        public static StackItem Select(StackItem left, StackItem right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint l = left.AsUInt32();
                uint r = right.AsUInt32();
                if (l == r)
                {
                    result = 2;
                }
                else if (l <= r)
                {
                    result = 32;
                }
                else
                {
                    result = 8;
                }
            }
            else
            {
                int l = left.AsInt32();
                int r = right.AsInt32();
                if (l == r)
                {
                    result = 2;
                }
                else if (l <= r)
                {
                    result = 32;
                }
                else
                {
                    result = 8;
                }
            }
            return new BinaryOperators(result);
        }

        /// <summary>
        /// Returns the stored int boxed, so callers get an Int32 object whatever width the value
        /// came from.
        /// </summary>
        public override object GetValue()
        {
            return qx;
        }

        public override sbyte AsSByte()
        {
            return (sbyte)qx;
        }

        public override short AsInt16()
        {
            return (short)qx;
        }

        public static StackItem Difference(StackItem left, StackItem right, bool isChecked, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint l = left.AsUInt32();
                uint r = right.AsUInt32();
                // When checked, an unsigned difference below zero such as 1 - 2 throws
                // OverflowException. Unchecked, it wraps to 4294967295, and the cast back to int
                // keeps those bits, so -1 is stored.
                result = (int)(isChecked ? checked(l - r) : l - r);
            }
            else
            {
                int l = left.AsInt32();
                int r = right.AsInt32();
                result = isChecked ? checked(l - r) : l - r;
            }
            return new BinaryOperators(result);
        }

        public override double AsDouble()
        {
            return qx;
        }

        /// <summary>
        /// No checked block is used here, so under the default unchecked context negating
        /// int.MinValue gives int.MinValue again.
        /// </summary>
        public static StackItem Negate(StackItem operand)
        {
            return new BinaryOperators(-operand.AsInt32());
        }

        public override char AsChar()
        {
            return (char)qx;
        }

        /// <summary>
        /// Returns a new wrapper holding the same number, so a later SetValue on either copy leaves
        /// the other unchanged.
        /// </summary>
        public override StackItem Duplicate()
        {
            return new BinaryOperators(qx);
        }

        public override bool AsBoolean()
        {
            return qx != 0;
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException. The flag changes the result for the same
        /// bits: -1 / 2 is 0 signed, but 4294967295 / 2 = 2147483647 unsigned.
        /// </summary>
        public static StackItem Divide(StackItem left, StackItem right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                return new BinaryOperators((int)(left.AsUInt32() / right.AsUInt32()));
            }
            return new BinaryOperators(left.AsInt32() / right.AsInt32());
        }

        public override byte AsByte()
        {
            return (byte)qx;
        }

        public override int AsInt32()
        {
            return qx;
        }

        /// <summary>
        /// Convert.ToInt32 throws OverflowException for out-of-range input and rounds fractional
        /// values to the nearest integer rather than truncating them.
        /// </summary>
        public override void SetValue(object obj)
        {
            qx = Convert.ToInt32(obj);
        }

        /// <summary>
        /// A signed remainder takes the dividend's sign, so -7 % 3 is -1. The same bits read
        /// unsigned are 4294967289, whose remainder by 3 is 0.
        /// </summary>
        public static StackItem Remainder(StackItem left, StackItem right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                return new BinaryOperators((int)(left.AsUInt32() % right.AsUInt32()));
            }
            return new BinaryOperators(left.AsInt32() % right.AsInt32());
        }

        /// <summary>
        /// Zero-extends through uint, so -1 becomes 4294967295 rather than ulong.MaxValue; AsInt64
        /// below sign-extends instead.
        /// </summary>
        public override ulong AsUInt64()
        {
            return (uint)qx;
        }

        public override uint AsUInt32()
        {
            return (uint)qx;
        }

        public static StackItem And(StackItem left, StackItem right)
        {
            return new BinaryOperators(left.AsInt32() & right.AsInt32());
        }

        public override UIntPtr AsNativeUnsignedInt()
        {
            return new UIntPtr((uint)qx);
        }

        public override IntPtr ToIntPtr()
        {
            return new IntPtr(qx);
        }

        public static StackItem Multiply(StackItem left, StackItem right, bool isChecked, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint l = left.AsUInt32();
                uint r = right.AsUInt32();
                // A checked unsigned product that exceeds uint.MaxValue throws, for example 65536
                // * 65536. Unchecked, it keeps the low 32 bits, which here are 0.
                result = (int)(isChecked ? checked(l * r) : l * r);
            }
            else
            {
                int l = left.AsInt32();
                int r = right.AsInt32();
                result = isChecked ? checked(l * r) : l * r;
            }
            return new BinaryOperators(result);
        }

        public static StackItem Add(StackItem left, StackItem right, bool isChecked, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint l = left.AsUInt32();
                uint r = right.AsUInt32();
                // A checked unsigned sum above uint.MaxValue throws OverflowException; unchecked,
                // 4294967295 + 1 wraps to 0.
                result = (int)(isChecked ? checked(l + r) : l + r);
            }
            else
            {
                int l = left.AsInt32();
                int r = right.AsInt32();
                result = isChecked ? checked(l + r) : l + r;
            }
            return new BinaryOperators(result);
        }

        public static StackItem Xor(StackItem left, StackItem right)
        {
            return new BinaryOperators(left.AsInt32() ^ right.AsInt32());
        }

        public static StackItem Or(StackItem left, StackItem right)
        {
            return new BinaryOperators(left.AsInt32() | right.AsInt32());
        }

        /// <summary>
        /// Only the low five bits of the count are used, so a count of 33 shifts by 1, which is the
        /// same masking C# applies to int shifts.
        /// </summary>
        public static StackItem ShiftLeft(StackItem left, StackItem right)
        {
            return new BinaryOperators(left.AsInt32() << (right.AsInt32() & 31));
        }

        public static StackItem Complement(StackItem operand)
        {
            return new BinaryOperators(~operand.AsInt32());
        }

        public override long AsInt64()
        {
            return qx;
        }

        /// <summary>
        /// The unsigned path shifts in zeros while the signed path copies the sign bit: -8 shifted
        /// by 1 gives 2147483644 unsigned but -4 signed. The count is masked to 0–31 in both paths.
        /// </summary>
        public static StackItem ShiftRight(StackItem left, StackItem right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint l = left.AsUInt32();
                int count = right.AsInt32();
                return new BinaryOperators((int)(l >> (count & 31)));
            }
            return new BinaryOperators(left.AsInt32() >> (right.AsInt32() & 31));
        }

        /// <summary>
        /// A float keeps 24 significant bits, so large values round, e.g. 16777217 becomes
        /// 16777216.
        /// </summary>
        public override float AsSingle()
        {
            return qx;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int32;
        }

        public override ushort AsUInt16()
        {
            return (ushort)qx;
        }

        /// <summary>
        /// Passes the same 32 bits reinterpreted as uint, so -1 is handed over as 4294967295.
        /// </summary>
        public override StackItem ToUnsigned()
        {
            return new UIntInstruction((uint)qx);
        }
    }

    private sealed partial class Int64Value : DynamicWrapper
    {
        /// <summary>
        /// Backing store for every conversion and for the value returned by GetValue; SetValue
        /// replaces it.
        /// </summary>
        private long value;

        public override object GetValue()
        {
            return value;
        }

        public override double AsDouble()
        {
            return value;
        }

        public override void SetValue(object obj)
        {
            value = Convert.ToInt64(obj);
        }

        public override byte AsByte()
        {
            return (byte)value;
        }

        public static StackItem Add(StackItem left, StackItem right, bool isChecked, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong l = left.AsUInt64();
                ulong r = right.AsUInt64();
                // A checked ulong sum past ulong.MaxValue throws. Otherwise the wrapped result is
                // cast back to long with its bits unchanged.
                result = (long)(isChecked ? checked(l + r) : l + r);
            }
            else
            {
                long l = left.AsInt64();
                long r = right.AsInt64();
                result = isChecked ? checked(l + r) : l + r;
            }
            return new Int64Value(result);
        }

        public static StackItem Remainder(StackItem left, StackItem right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                // A zero divisor throws DivideByZeroException. An unsigned remainder reads
                // negative longs as large ulongs before the remainder is taken.
                return new Int64Value((long)(left.AsUInt64() % right.AsUInt64()));
            }
            return new Int64Value(left.AsInt64() % right.AsInt64());
        }

        public static StackItem Xor(StackItem left, StackItem right)
        {
            return new Int64Value(left.AsInt64() ^ right.AsInt64());
        }

        public static StackItem And(StackItem left, StackItem right)
        {
            return new Int64Value(left.AsInt64() & right.AsInt64());
        }

        /// <summary>
        /// With 4-byte pointers only the low 32 bits are kept, zero-extended, so the UIntPtr
        /// constructor, which throws on 32-bit for values above uint.MaxValue, always receives an
        /// in-range value. With 8-byte pointers all 64 bits pass through.
        /// </summary>
        public override UIntPtr AsNativeUnsignedInt()
        {
            long result;
            if (UIntPtr.Size == 4)
            {
                result = (uint)value;
            }
            else
            {
                result = value;
            }
            return new UIntPtr((ulong)result);
        }

        public override sbyte AsSByte()
        {
            return (sbyte)value;
        }

        public override float AsSingle()
        {
            return value;
        }

        public static StackItem Complement(StackItem operand)
        {
            return new Int64Value(~operand.AsInt64());
        }

        public override bool AsBoolean()
        {
            return value != 0;
        }

        /// <summary>
        /// Goes through ToIntPtr, so on 32-bit the pointer gets the same truncation to the low 32
        /// bits.
        /// </summary>
        public override unsafe void* AsPointer()
        {
            return ToIntPtr().ToPointer();
        }

        public override short AsInt16()
        {
            return (short)value;
        }

        public override long AsInt64()
        {
            return value;
        }

        /// <summary>
        /// Reports long for every stored value.
        /// </summary>
        public override Type AsType()
        {
            return typeof(long);
        }

        public override char AsChar()
        {
            return (char)value;
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException. The unsigned flag reinterprets both
        /// operands' bits as ulong, so a negative dividend acts as a very large one.
        /// </summary>
        public static StackItem Divide(StackItem left, StackItem right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                return new Int64Value((long)(left.AsUInt64() / right.AsUInt64()));
            }
            return new Int64Value(left.AsInt64() / right.AsInt64());
        }

        public static StackItem Negate(StackItem operand)
        {
            return new Int64Value(-operand.AsInt64());
        }

        /// <summary>
        /// On 32-bit the int cast keeps the low 32 bits, so the IntPtr constructor gets a value it
        /// accepts there: 0x100000005 becomes 5.
        /// </summary>
        public override IntPtr ToIntPtr()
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

        /// <summary>
        /// Returns a new wrapper with the same long, so later changes to either copy stay separate.
        /// </summary>
        public override StackItem Duplicate()
        {
            return new Int64Value(value);
        }

        /// <summary>
        /// Uses the same 2/32/8 codes as the 32-bit Select, but orders 64-bit values. Only the code
        /// is kept, so the result is a 32-bit wrapper rather than an Int64Value.
        /// </summary>
        public static StackItem Compare(StackItem left, StackItem right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                ulong l = left.AsUInt64();
                ulong r = right.AsUInt64();
                if (l == r)
                {
                    result = 2;
                }
                else if (l <= r)
                {
                    result = 32;
                }
                else
                {
                    result = 8;
                }
            }
            else
            {
                long l = left.AsInt64();
                long r = right.AsInt64();
                if (l == r)
                {
                    result = 2;
                }
                else if (l <= r)
                {
                    result = 32;
                }
                else
                {
                    result = 8;
                }
            }
            return new BinaryOperators(result);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        public static StackItem Multiply(StackItem left, StackItem right, bool isChecked, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong l = left.AsUInt64();
                ulong r = right.AsUInt64();
                // A checked ulong product past ulong.MaxValue throws. Unchecked, it keeps the low
                // 64 bits, reinterpreted as long.
                result = (long)(isChecked ? checked(l * r) : l * r);
            }
            else
            {
                long l = left.AsInt64();
                long r = right.AsInt64();
                result = isChecked ? checked(l * r) : l * r;
            }
            return new Int64Value(result);
        }

        /// <summary>
        /// The count is read as a 32-bit int and masked to its low six bits, so a count of 64
        /// leaves the value unchanged and a count of 65 shifts by 1.
        /// </summary>
        public static StackItem ShiftLeft(StackItem left, StackItem right)
        {
            long l = left.AsInt64();
            int count = right.AsInt32();
            return new Int64Value(l << (count & 63));
        }
    }
}
