/*
 * Implements arithmetic, bitwise, shift and comparison operations, plus conversions, for 32-bit
 * and 64-bit integer stack values. The static operation methods read their operands through
 * StackValue conversion calls, so either operand may be any StackValue subtype, and they return a
 * new value object instead of changing their inputs. Unsigned variants reinterpret the stored bits
 * as uint or ulong, compute in that type, then cast back to signed storage. Comparison results are
 * returned as a 32-bit IntValue holding 2 for greater, 64 for equal and 8 for less.
 */
using System;

public partial class Deserializer {
    private sealed partial class IntValue : ValueBase {
        /// <summary>
        /// Integer division truncates toward zero, so signed -7 / 2 gives -3, while unsigned treats
        /// -7 as 4294967289 and gives 2147483644. A zero divisor throws DivideByZeroException, and
        /// signed int.MinValue / -1 throws OverflowException.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned) {
            return isUnsigned ? new IntValue((int)(left.ToUInt32() / right.ToUInt32())) : new IntValue(left.ToInt322() / right.ToInt322());
        }
        public static StackValue BitwiseAnd(StackValue left, StackValue right) {
            return new IntValue(left.ToInt322() & right.ToInt322());
        }
        /// <summary>
        /// Keeps only the low 16 bits, so 70000 becomes 4464.
        /// </summary>
        public override short ToInt16() {
            return (short)intValue;
        }
        public static StackValue Negate(StackValue value) {
            return new IntValue(-value.ToInt322());
        }
        public override char ToChar() {
            return (char)intValue;
        }
        /// <summary>
        /// With checkOverflow set, unsigned 3 - 5 throws OverflowException because the uint result
        /// would be negative. Without it, the result wraps to 0xFFFFFFFE, which is stored as -2.
        /// </summary>
        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned) {
            int result;
            if (isUnsigned) {
                uint first = left.ToUInt32();
                uint second = right.ToUInt32();
                result = (int)(checkOverflow ? checked(first - second) : first - second);
            } else {
                int first = left.ToInt322();
                int second = right.ToInt322();
                result = checkOverflow ? checked(first - second) : first - second;
            }
            return new IntValue(result);
        }
        /// <summary>
        /// The shift count is masked to its low 5 bits, so a shift of 33 acts as 1. Signed shifts
        /// copy the sign bit (-8 &gt;&gt; 1 is -4), but unsigned shifts fill with zeros (0xFFFFFFF8
        /// becomes 0x7FFFFFFC).
        /// </summary>
        public static StackValue ShiftRight(StackValue value, StackValue shift, bool isUnsigned) {
            return isUnsigned ? new IntValue((int)(value.ToUInt32() >> (shift.ToInt322() & 31))) : new IntValue(value.ToInt322() >> (shift.ToInt322() & 31));
        }
        public static StackValue BitwiseXor(StackValue left, StackValue right) {
            return new IntValue(left.ToInt322() ^ right.ToInt322());
        }
        public override int ToInt322() {
            return intValue;
        }
        public override bool ToBoolean() {
            return intValue != 0;
        }
        /// <summary>
        /// Same 5-bit masking of the count as ShiftRight; bits shifted past bit 31 are lost.
        /// </summary>
        public static StackValue ShiftLeft(StackValue value, StackValue shift) {
            return new IntValue(value.ToInt322() << (shift.ToInt322() & 31));
        }
        /// <summary>
        /// The signedness flag can flip the outcome: -1 against 1 yields 8 when signed, but 2 when
        /// unsigned, because -1 reads as 4294967295.
        /// </summary>
        public static StackValue SelectByComparison(StackValue left, StackValue right, bool isUnsigned) {
            int result;
            if (!isUnsigned) {
                int first = left.ToInt322();
                int second = right.ToInt322();
                result = first > second ? 2 : (first == second ? 64 : 8);
            } else {
                uint first = left.ToUInt32();
                uint second = right.ToUInt32();
                result = first > second ? 2 : (first == second ? 64 : 8);
            }
            return new IntValue(result);
        }
        /// <summary>
        /// In the signed case the remainder takes the sign of the dividend, so -7 % 2 gives -1.
        /// </summary>
        public static StackValue Remainder(StackValue left, StackValue right, bool isUnsigned) {
            return new IntValue(isUnsigned ? (int)(left.ToUInt32() % right.ToUInt32()) : left.ToInt322() % right.ToInt322());
        }
        public override long ToInt642() {
            return intValue;
        }
        /// <summary>
        /// Unsigned checked addition of 0xFFFFFFFF and 1 throws OverflowException, while the
        /// unchecked form wraps to 0.
        /// </summary>
        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned) {
            int result;
            if (isUnsigned) {
                uint first = left.ToUInt32();
                uint second = right.ToUInt32();
                result = (int)(checkOverflow ? checked(first + second) : first + second);
            } else {
                int first = left.ToInt322();
                int second = right.ToInt322();
                result = checkOverflow ? checked(first + second) : first + second;
            }
            return new IntValue(result);
        }
        /// <summary>
        /// Reinterprets the bits, so -1 becomes 4294967295.
        /// </summary>
        public override uint ToUInt32() {
            return (uint)intValue;
        }
        public static StackValue BitwiseNot(StackValue value) {
            return new IntValue(~value.ToInt322());
        }
        public override byte ToByte() {
            return (byte)intValue;
        }
        public override object GetValue() {
            return intValue;
        }
        /// <summary>
        /// Produces a UIntValue with the same 32 bits, now read as unsigned.
        /// </summary>
        public override StackValue Unwrap() {
            return new UIntValue((uint)intValue);
        }
        /// <summary>
        /// Unchecked signed and unsigned products share the same low 32 bits, so only the checked
        /// path depends on isUnsigned.
        /// </summary>
        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned) {
            int result;
            if (isUnsigned) {
                uint first = left.ToUInt32();
                uint second = right.ToUInt32();
                result = (int)(checkOverflow ? checked(first * second) : first * second);
            } else {
                int first = left.ToInt322();
                int second = right.ToInt322();
                result = checkOverflow ? checked(first * second) : first * second;
            }
            return new IntValue(result);
        }
        /// <summary>
        /// Goes through uint, so -1 becomes 0xFFFFFFFF even where pointers are 64 bits wide.
        /// ToIntPtr below sign-extends instead.
        /// </summary>
        public override nuint ToUIntPtr() {
            return new UIntPtr((uint)intValue);
        }
        public override ushort ToUInt16() {
            return (ushort)intValue;
        }
        public override nint ToIntPtr() {
            return new IntPtr(intValue);
        }
        /// <summary>
        /// Zero-extends through uint, so -1 gives 4294967295, whereas ToInt642 sign-extends it to
        /// -1.
        /// </summary>
        public override ulong ToUInt64() {
            return (uint)intValue;
        }
        public override double ToDouble() {
            return intValue;
        }
        /// <summary>
        /// A float holds integers exactly only up to 2^24, so 16777217 converts to 16777216.
        /// </summary>
        public override float ToSingle() {
            return intValue;
        }
    }
    private sealed partial class Int64Value : ValueBase {
        /// <summary>
        /// Holds the raw 64 bits; unsigned views reinterpret them. SetValue is the only shown
        /// member that changes this field after construction.
        /// </summary>
        private long longValue;
        public static StackValue Remainder(StackValue left, StackValue right, bool isUnsigned) {
            return isUnsigned ? new Int64Value((long)(left.ToUInt64() % right.ToUInt64())) : new Int64Value(left.ToInt642() % right.ToInt642());
        }
        public override bool ToBoolean() {
            return longValue != 0;
        }
        /// <summary>
        /// Keeps the low 32 bits, so 0x1_0000_0005 becomes 5.
        /// </summary>
        public override int ToInt322() {
            return (int)longValue;
        }
        /// <summary>
        /// Uses the same 2/64/8 result encoding as IntValue.SelectByComparison, but compares all 64
        /// bits and still returns a 32-bit IntValue.
        /// </summary>
        public static StackValue CompareValues(StackValue left, StackValue right, bool isUnsigned) {
            int result;
            if (isUnsigned) {
                ulong first = left.ToUInt64();
                ulong second = right.ToUInt64();
                result = first > second ? 2 : (first == second ? 64 : 8);
            } else {
                long first = left.ToInt642();
                long second = right.ToInt642();
                result = first > second ? 2 : (first == second ? 64 : 8);
            }
            return new IntValue(result);
        }
        public override uint ToUInt32() {
            return (uint)longValue;
        }
        /// <summary>
        /// The shift count is masked to its low 6 bits, so 65 acts as 1.
        /// </summary>
        public static StackValue ShiftLeft(StackValue value, StackValue shift) {
            return new Int64Value(value.ToInt642() << (int)(shift.ToInt322() & 63));
        }
        /// <summary>
        /// Returns an independent copy, so a later SetValue on either object leaves the other
        /// unchanged.
        /// </summary>
        public override StackValue Clone() {
            return new Int64Value(longValue);
        }
        /// <summary>
        /// Convert.ToInt64 returns 0 for null and rounds doubles to even (2.5 gives 2). It throws
        /// for out-of-range inputs such as ulong.MaxValue and for objects that cannot be converted.
        /// </summary>
        public override void SetValue(object value) {
            longValue = System.Convert.ToInt64(value);
        }
        public override short ToInt16() {
            return (short)longValue;
        }
        /// <summary>
        /// Unsigned checked addition of ulong.MaxValue and 1 throws OverflowException, while the
        /// unchecked form wraps to 0 before the cast back to long.
        /// </summary>
        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned) {
            long result;
            if (!isUnsigned) {
                long first = left.ToInt642();
                long second = right.ToInt642();
                result = !checkOverflow ? first + second : checked(first + second);
            } else {
                ulong first = left.ToUInt64();
                ulong second = right.ToUInt64();
                result = !checkOverflow ? (long)(first + second) : (long)checked(first + second);
            }
            return new Int64Value(result);
        }
        public override byte ToByte() {
            return (byte)longValue;
        }
        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned) {
            long result;
            if (!isUnsigned) {
                long first = left.ToInt642();
                long second = right.ToInt642();
                result = !checkOverflow ? first * second : checked(first * second);
            } else {
                ulong first = left.ToUInt64();
                ulong second = right.ToUInt64();
                result = !checkOverflow ? (long)(first * second) : (long)checked(first * second);
            }
            return new Int64Value(result);
        }
        /// <summary>
        /// The pointer comes from this object's ToIntPtr conversion, so its width handling applies
        /// here too.
        /// </summary>
        public override unsafe void* ToPointer() {
            IntPtr pointer = ToIntPtr();
            return pointer.ToPointer();
        }
        public static StackValue BitwiseNot(StackValue value) {
            return new Int64Value(~value.ToInt642());
        }
        /// <summary>
        /// Produces a ULongValue with the same 64 bits, now read as unsigned.
        /// </summary>
        public override StackValue Unwrap() {
            return new ULongValue((ulong)longValue);
        }
        public static StackValue BitwiseAnd(StackValue left, StackValue right) {
            return new Int64Value(left.ToInt642() & right.ToInt642());
        }
        /// <summary>
        /// A zero divisor throws DivideByZeroException, and signed long.MinValue / -1 throws
        /// OverflowException.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned) {
            long result;
            if (isUnsigned) {
                ulong first = left.ToUInt64();
                ulong second = right.ToUInt64();
                result = (long)(first / second);
            } else {
                result = left.ToInt642() / right.ToInt642();
            }
            return new Int64Value(result);
        }
        public override long ToInt642() {
            return longValue;
        }
        public override float ToSingle() {
            return longValue;
        }
        public static StackValue Negate(StackValue value) {
            return new Int64Value(-value.ToInt642());
        }
        public override double ToDouble() {
            return longValue;
        }
        public static StackValue BitwiseOr(StackValue left, StackValue right) {
            long first = left.ToInt642();
            long second = right.ToInt642();
            return new Int64Value(first | second);
        }
        public override sbyte ToSByte() {
            return (sbyte)longValue;
        }
        public override char ToChar() {
            return (char)longValue;
        }
        /// <summary>
        /// Unsigned checked 3 - 5 throws OverflowException; unchecked, it wraps to ulong.MaxValue -
        /// 1, which is stored as -2.
        /// </summary>
        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned) {
            long result;
            if (!isUnsigned) {
                long first = left.ToInt642();
                long second = right.ToInt642();
                result = !checkOverflow ? first - second : checked(first - second);
            } else {
                ulong first = left.ToUInt64();
                ulong second = right.ToUInt64();
                result = !checkOverflow ? (long)(first - second) : (long)checked(first - second);
            }
            return new Int64Value(result);
        }
    }
}
