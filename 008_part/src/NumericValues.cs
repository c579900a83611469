/*
 * Implements 32-bit and 64-bit integer stack values: each wrapper holds one integer and converts
 * it to other primitive types by truncating, zero-extending or reinterpreting its bits. The static
 * helpers read their operands through the virtual AsInt32/AsUInt32/AsInt64/AsUInt64 accessors, so
 * an operand may be any StackValue subtype, and each helper returns a newly allocated wrapper
 * without changing its inputs. Where a helper takes a convert flag, setting it makes overflow
 * throw OverflowException instead of wrapping. The unsigned flag reads operands as unsigned and
 * stores the result back as the same bit pattern in the signed field. Both comparison helpers
 * return an Int32Value flag code, even for 64-bit operands.
 */
using System;

public partial class NumericValues {
    private sealed partial class Int32Value : NumericValues.ConvertibleValue {
        /// <summary>
        /// The unsigned flag picks the uint or int view of both operands, and convert picks
        /// trapping or wrapping addition; the four combinations are handled separately below.
        /// </summary>
        public static NumericValues.StackValue AddInt32(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool convert, bool unsigned) {
            int value;
            if (unsigned) {
                uint lhsValue = lhs.AsUInt32();
                uint rhsValue = rhs.AsUInt32();
                if (convert) {
                    // The checked sum throws when the true sum passes uint.MaxValue (4294967295u +
                    // 1u throws), and the outer unchecked cast then stores the uint bits as an int
                    // without a second range check.
                    value = unchecked((int)checked(lhsValue + rhsValue));
                }
                else {
                    // Wraps modulo 2^32, so 4294967295u + 1u gives 0.
                    value = unchecked((int)(lhsValue + rhsValue));
                }
            }
            else {
                int lhsValue = lhs.AsInt32();
                int rhsValue = rhs.AsInt32();
                // The checked block makes the convert branch trap, and the inner unchecked
                // expression opts the other branch back out of it.
                checked {
                    if (convert) {
                        // int.MaxValue + 1 throws OverflowException here.
                        value = lhsValue + rhsValue;
                    }
                    else {
                        // int.MaxValue + 1 wraps to int.MinValue.
                        value = unchecked(lhsValue + rhsValue);
                    }
                }
            }

            return new Int32Value(value);
        }


        public override NumericValues.StackValue Duplicate() {
            return new Int32Value(int32Value);
        }

        public override object GetObject() {
            int value = int32Value;
            return value;
        }

        public static NumericValues.StackValue NegateInt32(NumericValues.StackValue n) {
            int value = n.AsInt32();
            return new Int32Value(-value);
        }

        public static NumericValues.StackValue AndInt32(NumericValues.StackValue lhs, NumericValues.StackValue rhs) {
            int lhs_value = lhs.AsInt32();
            int rhs_value = rhs.AsInt32();
            return new Int32Value(lhs_value & rhs_value);
        }

        public static NumericValues.StackValue MultiplyInt32(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool convert, bool unsigned) {
            int value;
            if (unsigned) {
                uint lhs_value = lhs.AsUInt32();
                uint rhs_value = rhs.AsUInt32();
                if (convert) {
                    // 65536u * 65536u exceeds uint.MaxValue and throws; without convert, the
                    // branch below yields 0 for the same operands.
                    value = unchecked((int)checked(lhs_value * rhs_value));
                }
                else {
                    value = unchecked((int)(lhs_value * rhs_value));
                }
            }
            else {
                int lhsValue = lhs.AsInt32();
                int rhsValue = rhs.AsInt32();
                checked {
                    if (convert) {
                        // 65536 * 32768 equals 2^31, one past int.MaxValue, so it throws here but
                        // wraps to int.MinValue in the unchecked branch.
                        value = lhsValue * rhsValue;
                    }
                    else {
                        value = unchecked(lhsValue * rhsValue);
                    }
                }
            }

            return new Int32Value(value);
        }

        public static NumericValues.StackValue SubtractInt32(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool convert, bool unsigned) {
            int value;
            if (unsigned) {
                uint lhs_value = lhs.AsUInt32();
                uint rhs_value = rhs.AsUInt32();
                if (convert) {
                    // 1u - 2u underflows and throws, while the wrapping branch below yields
                    // 4294967295, which is stored as -1.
                    value = unchecked((int)checked(lhs_value - rhs_value));
                }
                else {
                    value = unchecked((int)(lhs_value - rhs_value));
                }
            }
            else {
                int lhsValue = lhs.AsInt32();
                int rhsValue = rhs.AsInt32();
                checked {
                    if (convert) {
                        value = lhsValue - rhsValue;
                    }
                    else {
                        value = unchecked(lhsValue - rhsValue);
                    }
                }
            }

            return new Int32Value(value);
        }

        /// <summary>
        /// The shift count is always read as a signed int, and C# masks it to its low five bits, so
        /// a count of 33 shifts by 1.
        /// </summary>
        public static NumericValues.StackValue ShiftRightInt32(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool unsigned) {
            if (unsigned) {
                uint lhs_value = lhs.AsUInt32();
                int rhs_value = rhs.AsInt32();
                // The uint view fills with zeros: 0x80000000 >> 4 gives 0x08000000.
                return new Int32Value((int)(lhs_value >> rhs_value));
            }

            int lhsValue = lhs.AsInt32();
            int rhsValue = rhs.AsInt32();
            // The int view copies the sign bit: 0x80000000 >> 4 gives 0xF8000000.
            return new Int32Value(lhsValue >> rhsValue);
        }

        /// <summary>
        /// Reinterprets the bits, so -1 becomes 4294967295.
        /// </summary>
        public override uint AsUInt32() {
            NumericValues.Int32Value @this = this;
            return (uint)@this.int32Value;
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException in either branch. The two views differ on
        /// negatives: -1 / 2 gives 0 signed, but 4294967295 / 2 = 2147483647 unsigned.
        /// </summary>
        public static NumericValues.StackValue DivideInt32(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool unsigned) {
            int value;
            if (unsigned) {
                uint lhs_value = lhs.AsUInt32();
                uint rhs_value = rhs.AsUInt32();
                value = (int)(lhs_value / rhs_value);
            }
            else {
                int lhs_value = lhs.AsInt32();
                int rhs_value = rhs.AsInt32();
                // int.MinValue / -1 throws OverflowException, because the true quotient does not
                // fit in an int.
                value = lhs_value / rhs_value;
            }

            return new Int32Value(value);
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException. A signed remainder takes the sign of the
        /// dividend, so -7 % 3 gives -1; unsigned, -7 is read as 4294967289, which divides evenly
        /// by 3, so the result is 0.
        /// </summary>
        public static NumericValues.StackValue RemainderInt32(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool unsigned) {
            int value;
            if (unsigned) {
                uint lhs_value = lhs.AsUInt32();
                uint rhs_value = rhs.AsUInt32();
                value = (int)(lhs_value % rhs_value);
            }
            else {
                int lhs_value = lhs.AsInt32();
                int rhs_value = rhs.AsInt32();
                // int.MinValue % -1 also throws OverflowException on .NET, even though the
                // mathematical result is 0.
                value = lhs_value % rhs_value;
            }

            return new Int32Value(value);
        }

        /// <summary>
        /// True for any non-zero value; reading it as uint makes negative values such as -1 count
        /// as greater than zero.
        /// </summary>
        public override bool AsBoolean() {
            int @bool = this.int32Value;
            return (uint)@bool > 0u;
        }

        /// <summary>
        /// Zero-extends through uint, so -1 becomes 4294967295 on every pointer size.
        /// </summary>
        public override UIntPtr AsNativeUInt() {
            uint value = (uint)int32Value;
            return new UIntPtr(value);
        }

        /// <summary>
        /// Keeps the low 16 bits: 70000 becomes 4464.
        /// </summary>
        public override ushort AsUInt16() {
            int value = this.int32Value;
            return (ushort)value;
        }

        /// <summary>
        /// The count is masked to five bits, so 1 &lt;&lt; 33 gives 2.
        /// </summary>
        public static NumericValues.StackValue ShiftLeftInt32(NumericValues.StackValue lhs, NumericValues.StackValue rhs) {
            int lhs_value = lhs.AsInt32();
            int rhs_value = rhs.AsInt32();
            return new Int32Value(lhs_value << rhs_value);
        }

        // Result flags: 1 when equal, 64 when less, 4 when greater.
        public static NumericValues.StackValue CompareInt32(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool unsigned) {
            int result;
            if (unsigned) {
                // Under the uint view, -1 compares greater than 1, while the signed branch below
                // ranks it as less.
                uint lhs_value = lhs.AsUInt32();
                uint rhs_value = rhs.AsUInt32();
                if (lhs_value == rhs_value) {
                    result = 1;
                }
                else if (lhs_value < rhs_value) {
                    result = 64;
                }
                else {
                    result = 4;
                }
            }
            else {
                int lhs_value = lhs.AsInt32();
                int rhs_value = rhs.AsInt32();
                if (lhs_value == rhs_value) {
                    result = 1;
                }
                else if (lhs_value < rhs_value) {
                    result = 64;
                }
                else {
                    result = 4;
                }
            }

            // The flag code is wrapped in a new Int32Value like any arithmetic result, so callers
            // can test it with the bitwise helpers.
            return new Int32Value(result);
        }

        /// <summary>
        /// Zero-extends rather than sign-extends: -1 becomes 4294967295, not ulong.MaxValue.
        /// </summary>
        public override ulong AsUInt64() {
            uint value = (uint)int32Value;
            return value;
        }

        /// <summary>
        /// Values with magnitude above 2^24 may be rounded: 16777217 becomes 16777216f.
        /// </summary>
        public override float AsSingle() {
            NumericValues.Int32Value @this = this;
            int value = @this.int32Value;
            return value;
        }

        public override char AsChar() {
            int value = this.int32Value;
            return (char)value;
        }

        public static NumericValues.StackValue ComplementInt32(NumericValues.StackValue n) {
            int value = n.AsInt32();
            // Bitwise NOT equals -x - 1, so 5 becomes -6.
            int negatedValue = ~value;
            return new Int32Value(negatedValue);
        }

        public override System.TypeCode GetTypeCode() {
            return System.TypeCode.Int32;
        }

        public override Type ResolveType() {
            return typeof(int);
        }

        public static NumericValues.StackValue XorInt32(NumericValues.StackValue lhs, NumericValues.StackValue rhs) {
            int lhs_value = lhs.AsInt32();
            int rhs_value = rhs.AsInt32();
            int value = lhs_value ^ rhs_value;
            return new Int32Value(value);
        }

        public static NumericValues.StackValue OrInt32(NumericValues.StackValue lhs, NumericValues.StackValue rhs) {
            int lhs_value = lhs.AsInt32();
            int rhs_value = rhs.AsInt32();
            int value = lhs_value | rhs_value;
            return new Int32Value(value);
        }

        /// <summary>
        /// Keeps the low 8 bits: 300 becomes 44 and -1 becomes 255.
        /// </summary>
        public override byte AsByte() {
            int value = this.int32Value;
            return (byte)value;
        }
    }

    private sealed partial class Int64Value : NumericValues.ConvertibleValue {
        /// <summary>
        /// Payload of the wrapper; SetObject is the only member shown that overwrites it after
        /// construction.
        /// </summary>
        private long int64Value;
        /// <summary>
        /// Keeps the low 8 bits as signed: 200 becomes -56.
        /// </summary>
        public override sbyte AsSByte() {
            NumericValues.Int64Value @this = this;
            return (sbyte)@this.int64Value;
        }

        /// <summary>
        /// Same flag scheme as AddInt32, widened to ulong and long: with convert, long.MaxValue + 1
        /// throws, and without it the sum wraps to long.MinValue.
        /// </summary>
        public static NumericValues.StackValue AddInt64(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool convert, bool unsigned) {
            long value;
            if (unsigned) {
                ulong lhs_value = lhs.AsUInt64();
                ulong rhs_value = rhs.AsUInt64();
                if (convert) {
                    value = unchecked((long)checked(lhs_value + rhs_value));
                }
                else {
                    value = unchecked((long)(lhs_value + rhs_value));
                }
            }
            else {
                long lhsValue = lhs.AsInt64();
                long rhsValue = rhs.AsInt64();
                checked {
                    if (convert) {
                        value = lhsValue + rhsValue;
                    }
                    else {
                        value = unchecked(lhsValue + rhsValue);
                    }
                }
            }

            return new Int64Value(value);
        }
        /// <summary>
        /// Returns a separate instance, so a later SetObject on either copy leaves the other
        /// unchanged.
        /// </summary>
        public override NumericValues.StackValue Duplicate() {
            return new Int64Value(int64Value);
        }

        /// <summary>
        /// The count is masked to six bits for 64-bit operands, so a count of 64 leaves the value
        /// unchanged and 65 shifts by 1.
        /// </summary>
        public static NumericValues.StackValue ShiftRightInt64(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool unsigned) {
            if (unsigned) {
                ulong lhs_value = lhs.AsUInt64();
                int rhs_value = rhs.AsInt32();
                return new Int64Value((long)(lhs_value >> rhs_value));
            }

            long lhsValue = lhs.AsInt64();
            int rhsValue = rhs.AsInt32();
            return new Int64Value(lhsValue >> rhsValue);
        }

        public override IntPtr ToIntPtr() {
            // On a 32-bit process the value is cut to its low 32 bits and read as signed, because
            // new IntPtr(long) throws when the value does not fit; 0x100000005 becomes 5 there.
            long value = IntPtr.Size != 4 ? this.int64Value : (int)this.int64Value;
            return new IntPtr(value);
        }

        /// <summary>
        /// Keeps the low 32 bits: 4294967301 becomes 5.
        /// </summary>
        public override int AsInt32() {
            long @value = this.int64Value;
            return (int)@value;
        }

        public override System.TypeCode GetTypeCode() {
            return System.TypeCode.Int64;
        }

        public static NumericValues.StackValue ComplementInt64(NumericValues.StackValue n) {
            long nValue = n.AsInt64();
            // Bitwise NOT equals -x - 1 for 64-bit values as well.
            long negated = ~nValue;
            return new Int64Value(negated);
        }

        /// <summary>
        /// The count is masked to six bits: 1L &lt;&lt; 65 gives 2.
        /// </summary>
        public static NumericValues.StackValue ShiftLeftInt64(NumericValues.StackValue lhs, NumericValues.StackValue rhs) {
            long lhs_value = lhs.AsInt64();
            int rhs_value = rhs.AsInt32();
            return new Int64Value(lhs_value << rhs_value);
        }

        public override ushort AsUInt16() {
            long @value = this.int64Value;
            return (ushort)@value;
        }

        public override bool AsBoolean() {
            NumericValues.Int64Value @this = this;
            // True for any non-zero value, including negatives, which the ulong cast makes
            // positive.
            return (ulong)@this.int64Value > 0UL;
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException. Unsigned, -2 is read as 2^64 - 2, so -2 / 2
        /// gives long.MaxValue rather than the signed -1.
        /// </summary>
        public static NumericValues.StackValue DivideInt64(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool unsigned) {
            long value;
            if (unsigned) {
                ulong lhs_value = lhs.AsUInt64();
                ulong rhs_value = rhs.AsUInt64();
                value = unchecked((long)(lhs_value / rhs_value));
            }
            else {
                long lhs_value = lhs.AsInt64();
                long rhs_value = rhs.AsInt64();
                // long.MinValue / -1 throws OverflowException.
                value = lhs_value / rhs_value;
            }

            return new Int64Value(value);
        }

        public override NumericValues.StackValue AsReference() {
            // Passes the unchanged 64-bit pattern as a ulong, so -1 becomes ulong.MaxValue.
            return new NumericValues.UInt64Item((ulong)int64Value);
        }

        public override double AsDouble() {
            NumericValues.Int64Value @this = this;
            // Magnitudes above 2^53 may be rounded: 9007199254740993 becomes 9007199254740992.0.
            return @this.int64Value;
        }

        public override Type ResolveType() {
            return typeof(long);
        }

        public override short AsInt16() {
            long @value = this.int64Value;
            return (short)@value;
        }

        /// <summary>
        /// Keeps the low 16 bits as a UTF-16 code unit.
        /// </summary>
        public override char AsChar() {
            NumericValues.Int64Value @this = this;
            return (char)@this.int64Value;
        }

        public override void SetObject(object value) {
            // Convert.ToInt64 returns 0 for null and rounds fractional numbers to the nearest even
            // integer (2.5 becomes 2). It throws OverflowException for out-of-range values and
            // InvalidCastException for objects that cannot be converted.
            this.int64Value = Convert.ToInt64(value);
        }

        /// <summary>
        /// With convert and unsigned both set, 0UL - 1UL throws; with unsigned alone it wraps to
        /// ulong.MaxValue, stored as -1.
        /// </summary>
        public static NumericValues.StackValue SubtractInt64(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool convert, bool unsigned) {
            long value;
            if (unsigned) {
                ulong lhs_value = lhs.AsUInt64();
                ulong rhs_value = rhs.AsUInt64();
                if (convert) {
                    value = unchecked((long)checked(lhs_value - rhs_value));
                }
                else {
                    value = unchecked((long)(lhs_value - rhs_value));
                }
            }
            else {
                long lhsValue = lhs.AsInt64();
                long rhsValue = rhs.AsInt64();
                checked {
                    if (convert) {
                        value = lhsValue - rhsValue;
                    }
                    else {
                        value = unchecked(lhsValue - rhsValue);
                    }
                }
            }

            return new Int64Value(value);
        }

        /// <summary>
        /// As in RemainderInt32, the divisor must be non-zero, the signed remainder follows the
        /// sign of the dividend, and long.MinValue % -1 throws OverflowException.
        /// </summary>
        public static NumericValues.StackValue RemainderInt64(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool unsigned) {
            long value;
            if (unsigned) {
                ulong lhs_value = lhs.AsUInt64();
                ulong rhs_value = rhs.AsUInt64();
                value = unchecked((long)(lhs_value % rhs_value));
            }
            else {
                long lhs_value = lhs.AsInt64();
                long rhs_value = rhs.AsInt64();
                value = lhs_value % rhs_value;
            }

            return new Int64Value(value);
        }

        public override long AsInt64() {
            NumericValues.Int64Value @this = this;
            return @this.int64Value;
        }

        // Result flags: 1 when equal, 64 when less, 4 when greater.
        public static NumericValues.StackValue CompareInt64(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool unsigned) {
            int result;
            if (unsigned) {
                ulong lhs_value = lhs.AsUInt64();
                ulong rhs_value = rhs.AsUInt64();
                if (lhs_value == rhs_value) {
                    result = 1;
                }
                else if (lhs_value < rhs_value) {
                    result = 64;
                }
                else {
                    result = 4;
                }
            }
            else {
                long lhs_value = lhs.AsInt64();
                long rhs_value = rhs.AsInt64();
                if (lhs_value == rhs_value) {
                    result = 1;
                }
                else if (lhs_value < rhs_value) {
                    result = 64;
                }
                else {
                    result = 4;
                }
            }

            // The flag code fits in 32 bits, so a 64-bit comparison still yields an Int32Value.
            return new NumericValues.Int32Value(result);
        }

        public override object GetObject() {
            NumericValues.Int64Value @this = this;
            long value = @this.int64Value;
            return value;
        }

        public static NumericValues.StackValue NegateInt64(NumericValues.StackValue n) {
            long value = n.AsInt64();
            return new Int64Value(-value);
        }

        public static NumericValues.StackValue AndInt64(NumericValues.StackValue lhs, NumericValues.StackValue rhs) {
            long lhsValue = lhs.AsInt64();
            long rhsValue = rhs.AsInt64();
            return new Int64Value(lhsValue & rhsValue);
        }

        public override UIntPtr AsNativeUInt() {
            NumericValues.Int64Value @this = this;
            long value = @this.int64Value;
            // On a 32-bit process the value is cut to its low 32 bits and zero-extended, because
            // new UIntPtr(ulong) throws when the value does not fit; -1 becomes 4294967295 there.
            if (UIntPtr.Size == 4) {
                value = (uint)value;
            }

            return new UIntPtr((ulong)value);
        }

        public static NumericValues.StackValue XorInt64(NumericValues.StackValue lhs, NumericValues.StackValue rhs) {
            long lhsValue = lhs.AsInt64();
            long rhsValue = rhs.AsInt64();
            long xored = lhsValue ^ rhsValue;
            return new Int64Value(xored);
        }

        /// <summary>
        /// 4294967296 * 4294967296 overflows both views, so with convert it throws; without convert
        /// the unsigned branch wraps to 0.
        /// </summary>
        public static NumericValues.StackValue MultiplyInt64(NumericValues.StackValue lhs, NumericValues.StackValue rhs, bool convert, bool unsigned) {
            long value;
            if (unsigned) {
                ulong lhs_value = lhs.AsUInt64();
                ulong rhs_value = rhs.AsUInt64();
                if (convert) {
                    value = unchecked((long)checked(lhs_value * rhs_value));
                }
                else {
                    value = unchecked((long)(lhs_value * rhs_value));
                }
            }
            else {
                long lhsValue = lhs.AsInt64();
                long rhsValue = rhs.AsInt64();
                checked {
                    if (convert) {
                        value = lhsValue * rhsValue;
                    }
                    else {
                        value = unchecked(lhsValue * rhsValue);
                    }
                }
            }

            return new Int64Value(value);
        }

        /// <summary>
        /// Goes through ToIntPtr, so the same 32-bit truncation applies to the pointer.
        /// </summary>
        public override unsafe void* AsPointer() {
            IntPtr intPtr = ToIntPtr();
            return intPtr.ToPointer();
        }

        public override byte AsByte() {
            long @value = this.int64Value;
            return (byte)@value;
        }

        /// <summary>
        /// Magnitudes above 2^24 may be rounded when narrowed to float.
        /// </summary>
        public override float AsSingle() {
            NumericValues.Int64Value @this = this;
            long value = @this.int64Value;
            return value;
        }

        /// <summary>
        /// Reinterprets the bits, so -1 becomes ulong.MaxValue.
        /// </summary>
        public override ulong AsUInt64() {
            NumericValues.Int64Value @this = this;
            long value = @this.int64Value;
            return (ulong)value;
        }

        public static NumericValues.StackValue OrInt64(NumericValues.StackValue lhs, NumericValues.StackValue rhs) {
            long lhsValue = lhs.AsInt64();
            long rhsValue = rhs.AsInt64();
            long bitOrResult = lhsValue | rhsValue;
            return new Int64Value(bitOrResult);
        }

        /// <summary>
        /// Keeps the low 32 bits: 4294967301 becomes 5.
        /// </summary>
        public override uint AsUInt32() {
            long @value = this.int64Value;
            return (uint)@value;
        }
    }

    private sealed partial class SingleValue : NumericValues.ConvertibleValue {
        /// <summary>
        /// Float payload of this stack value.
        /// </summary>
        private float singleValue;
    }
}
