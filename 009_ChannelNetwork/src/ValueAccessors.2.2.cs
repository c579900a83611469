/*
 * Wraps primitive numbers (32-bit and 64-bit integers and a 32-bit float) in accessor objects
 * derived from AccessorBase, giving each one conversions to other primitive types plus static
 * arithmetic, bitwise, shift and comparison helpers. The static helpers take StackValue operands
 * and read each one through its AsInt32, AsInt64 or AsUInt64 override, so the operands need not be
 * the same accessor kind. Each helper returns a new accessor and leaves its inputs untouched. An
 * isUnsigned flag reinterprets the same bits as unsigned before the operation, and checkOverflow
 * switches the arithmetic into a checked context.
 */
using System;

public partial class ValueAccessors {

    private sealed partial class Int32Value : ValueAccessors.AccessorBase {

        /// <summary>
        /// Right shift of a 32-bit value: the unsigned path shifts in zeros and the signed path
        /// copies the sign bit, e.g. -8 &gt;&gt; 1 gives 2147483644 unsigned but -4 signed. C#
        /// masks an int shift count to its low 5 bits, so a count of 32 leaves the value unchanged.
        /// </summary>
        public static ValueAccessors.StackValue ShiftRight(ValueAccessors.StackValue value, ValueAccessors.StackValue shift, bool isUnsigned) {
            if (isUnsigned)
            {
                uint unsignedValue = ((ValueAccessors.StackValue)value).AsUInt32();
                int count = ((ValueAccessors.StackValue)shift).AsInt32();
                return new ValueAccessors.Int32Value((int)(unsignedValue >> count));
            }
            else
            {
                int signedValue = ((ValueAccessors.StackValue)value).AsInt32();
                int count = ((ValueAccessors.StackValue)shift).AsInt32();
                return new ValueAccessors.Int32Value(signedValue >> count);
            }
        }

        /// <summary>
        /// Keeps only the low 16 bits, e.g. 70000 becomes 4464.
        /// </summary>
        public override ushort AsUInt16() {
            return ((ushort)intValue);
        }

        /// <summary>
        /// With isUnsigned the stored bits are first read as a uint, so -1 counts as 4294967295.
        /// Narrowing casts are checked, so a value that does not fit throws OverflowException.
        /// Target types not handled below throw ArgumentException.
        /// </summary>
        public override object ConvertTo(Type type, bool isUnsigned) {
            if (type == typeof(System.IntPtr)) {
                // On a 4-byte platform an unsigned value above int.MaxValue cannot fit, so the
                // checked cast throws. The 8-byte branch widens the uint through the long
                // constructor, so -1 becomes 4294967295.
                if (System.IntPtr.Size == 4) {
                    if (!isUnsigned) {
                        return new System.IntPtr(intValue);
                    } else {
                        return new System.IntPtr(checked((int)(uint)intValue));
                    }
                } else {
                    if (!isUnsigned) {
                        return new System.IntPtr(intValue);
                    } else {
                        return new System.IntPtr((uint)intValue);
                    }
                }
            } else {
                if (type == typeof(System.UIntPtr)) {
                    // A signed negative value cannot become a UIntPtr, so the checked cast throws
                    // for it, while the unsigned path reinterprets the bits.
                    if (!isUnsigned) {
                        return new System.UIntPtr(checked((uint)intValue));
                    } else {
                        return new System.UIntPtr((uint)intValue);
                    }
                }
            }
            System.TypeCode typeCode = Type.GetTypeCode(type);
            switch (typeCode) {
                case System.TypeCode.SByte: {
                    if (!(isUnsigned)) {
                        return checked((sbyte)(intValue));
                    }
                    return checked((sbyte)((uint)(intValue)));
                }
                case System.TypeCode.Int16: {
                    if (!(isUnsigned)) {
                        return checked((short)(intValue));
                    }
                    return checked((short)((uint)(intValue)));
                }
                // An unsigned read of a negative value (at least 2^31 as a uint) overflows int, so
                // this case throws for it.
                case System.TypeCode.Int32: {
                    if (!(isUnsigned)) {
                        return intValue;
                    }
                    return checked((int)((uint)(intValue)));
                }
                case System.TypeCode.Int64: {
                    if (!(isUnsigned)) {
                        return ((long)(intValue));
                    }
                    return ((long)((uint)(intValue)));
                }
                case System.TypeCode.Byte: {
                    if (!(isUnsigned)) {
                        return checked((byte)(intValue));
                    }
                    return checked((byte)((uint)(intValue)));
                }
                case System.TypeCode.UInt16: {
                    if (!(isUnsigned)) {
                        return checked((ushort)(intValue));
                    }
                    return checked((ushort)((uint)(intValue)));
                }
                case System.TypeCode.UInt32: {
                    if (!(isUnsigned)) {
                        return checked((uint)(intValue));
                    }
                    return ((uint)(intValue));
                }
                case System.TypeCode.UInt64: {
                    if (!(isUnsigned)) {
                        return checked((ulong)(intValue));
                    }
                    return ((ulong)((uint)(intValue)));
                }
                case System.TypeCode.Double: {
                    if (!(isUnsigned)) {
                        return ((double)(intValue));
                    }
                    return ((double)(((uint)(intValue))));
                }
            }
            throw new System.ArgumentException();
        }

        /// <summary>
        /// Returns a fresh wrapper holding the same number, not this instance.
        /// </summary>
        public override ValueAccessors.StackValue Dereference() {
            return new ValueAccessors.Int32Value(((int)(intValue)));
        }

        public override object ToObject() {
            return ((int)(intValue));
        }
    }

    private sealed partial class Int64Value : ValueAccessors.AccessorBase {
        /// <summary>
        /// Sole storage for the value; SetValue is the one member here that replaces it.
        /// </summary>
        private long longValue;

        /// <summary>
        /// Every Int64Value operator reads operands through AsInt64 or AsUInt64, so an Int32Value
        /// operand is widened by its own override before the operation.
        /// </summary>
        public static ValueAccessors.StackValue BitwiseNot(ValueAccessors.StackValue value) {
            return new ValueAccessors.Int64Value(~((long)(((ValueAccessors.StackValue)(value)).AsInt64())));
        }

        public static ValueAccessors.StackValue BitwiseOr(ValueAccessors.StackValue left, ValueAccessors.StackValue right) {
            return new ValueAccessors.Int64Value(((long)(((long)(((ValueAccessors.StackValue)(left)).AsInt64()))) |
                              ((long)(((long)(((ValueAccessors.StackValue)(right)).AsInt64()))))));
        }

        public override ulong AsUInt64() {
            return ((ulong)(longValue));
        }

        public static ValueAccessors.StackValue BitwiseXor(ValueAccessors.StackValue left, ValueAccessors.StackValue right) {
            return new ValueAccessors.Int64Value(((long)(((ValueAccessors.StackValue)(left)).AsInt64())) ^
                             ((long)(((ValueAccessors.StackValue)(right)).AsInt64())));
        }

        /// <summary>
        /// Despite the name, both paths compute left minus right. In the unsigned checked path 3 -
        /// 5 throws OverflowException, and unchecked it wraps to 2^64 - 2, which is stored as -2.
        /// </summary>
        public static ValueAccessors.StackValue AddOrSubtract(ValueAccessors.StackValue left, ValueAccessors.StackValue right, bool checkOverflow, bool isUnsigned) {
            if (isUnsigned) {
                ulong unsignedLeft = ((ValueAccessors.StackValue)(left)).AsUInt64();
                ulong unsignedRight = ((ValueAccessors.StackValue)(right)).AsUInt64();
                if (checkOverflow) {
                    // The checked block covers only the subtraction; the cast to long that follows
                    // reinterprets the ulong bits.
                    return new ValueAccessors.Int64Value((long)(checked(unsignedLeft - unsignedRight)));
                }
                return new ValueAccessors.Int64Value((long)(unchecked(unsignedLeft - unsignedRight)));
            }
            long signedLeft = ((ValueAccessors.StackValue)(left)).AsInt64();
            long signedRight = ((ValueAccessors.StackValue)(right)).AsInt64();
            if (checkOverflow) {
                return new ValueAccessors.Int64Value(checked(signedLeft - signedRight));
            }
            return new ValueAccessors.Int64Value(unchecked(signedLeft - signedRight));
        }

        public static ValueAccessors.StackValue Negate(ValueAccessors.StackValue value) {
            return ((ValueAccessors.StackValue)(new ValueAccessors.Int64Value(-((long)(((ValueAccessors.StackValue)(value)).AsInt64())))));
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException. In the signed path long.MinValue / -1
        /// throws OverflowException. The unsigned path treats -2 as 2^64 - 2, so -2 / 2 gives
        /// long.MaxValue.
        /// </summary>
        public static ValueAccessors.StackValue Divide(ValueAccessors.StackValue left, ValueAccessors.StackValue right, bool isUnsigned) {
            if (isUnsigned) {
                return new ValueAccessors.Int64Value((long)(((ValueAccessors.StackValue)(left)).AsUInt64() /
                                                ((ValueAccessors.StackValue)(right)).AsUInt64()));
            }
            return new ValueAccessors.Int64Value(((long)(((long)(((ValueAccessors.StackValue)(left)).AsInt64()))) /
                              ((long)(((ValueAccessors.StackValue)(right)).AsInt64()))));
        }

        /// <summary>
        /// C# masks a long shift count to its low 6 bits, so shifting by 64 leaves the value
        /// unchanged and shifting by 65 moves it by 1.
        /// </summary>
        public static ValueAccessors.StackValue ShiftLeft(ValueAccessors.StackValue value, ValueAccessors.StackValue shift) {
            return new ValueAccessors.Int64Value(((long)(((ValueAccessors.StackValue)(value)).AsInt64()) <<
                              ((int)(((int)(((ValueAccessors.StackValue)(shift)).AsInt32()))))));
        }

        public override uint AsUInt32() {
            return ((uint)(longValue));
        }

        public static ValueAccessors.StackValue BitwiseAnd(ValueAccessors.StackValue left, ValueAccessors.StackValue right) {
            return new ValueAccessors.Int64Value(((long)(((long)(((ValueAccessors.StackValue)(left)).AsInt64()))) &
                              ((long)(((ValueAccessors.StackValue)(right)).AsInt64()))));
        }

        public override long AsInt64() {
            return (longValue);
        }

        /// <summary>
        /// The unsigned path shifts in zeros after reading the bits as ulong, so -1 &gt;&gt; 60
        /// gives 15. The signed path keeps the sign, so the same shift gives -1.
        /// </summary>
        public static ValueAccessors.StackValue ShiftRight(ValueAccessors.StackValue value, ValueAccessors.StackValue shift, bool isUnsigned) {
            if (isUnsigned) {
                return new ValueAccessors.Int64Value((long)(((ValueAccessors.StackValue)(value)).AsUInt64() >>
                                  ((int)(((ValueAccessors.StackValue)(shift)).AsInt32()))));
            } else {
                return new ValueAccessors.Int64Value(((long)(((long)(((ValueAccessors.StackValue)(value)).AsInt64()))) >>
                                  ((int)(((int)(((ValueAccessors.StackValue)(shift)).AsInt32()))))));
            }
        }

        public static ValueAccessors.StackValue Add(ValueAccessors.StackValue left, ValueAccessors.StackValue right, bool checkOverflow, bool isUnsigned) {
            if (!(isUnsigned)) {
                long signedLeft = ((ValueAccessors.StackValue)(left)).AsInt64();
                long signedRight = ((ValueAccessors.StackValue)(right)).AsInt64();
                if (checkOverflow) {
                    return new ValueAccessors.Int64Value(checked(signedLeft + signedRight));
                }
                return new ValueAccessors.Int64Value(unchecked(signedLeft + signedRight));
            } else {
                ulong unsignedLeft = ((ValueAccessors.StackValue)(left)).AsUInt64();
                ulong unsignedRight = ((ValueAccessors.StackValue)(right)).AsUInt64();
                if ((checkOverflow)) {
                    return new ValueAccessors.Int64Value((long)(checked(unsignedLeft + unsignedRight)));
                } else {
                    return new ValueAccessors.Int64Value((long)(unchecked(unsignedLeft + unsignedRight)));
                }
            }
        }

        /// <summary>
        /// The result takes the sign of the left operand in the signed path. A zero divisor throws
        /// DivideByZeroException, and long.MinValue % -1 throws OverflowException.
        /// </summary>
        public static ValueAccessors.StackValue Remainder(ValueAccessors.StackValue left, ValueAccessors.StackValue right, bool isUnsigned) {
            if (isUnsigned) {
                return new ValueAccessors.Int64Value((long)(((ValueAccessors.StackValue)(left)).AsUInt64() %
                                         ((ValueAccessors.StackValue)(right)).AsUInt64()));
            }
            return new ValueAccessors.Int64Value(((long)(((long)(((ValueAccessors.StackValue)(left)).AsInt64()))) %
                              ((long)(((ValueAccessors.StackValue)(right)).AsInt64()))));
        }

        /// <summary>
        /// On a 4-byte platform the int cast keeps only the low 32 bits, e.g. 0x100000005 becomes
        /// 5, which avoids the IntPtr(long) constructor rejecting a value out of range.
        /// </summary>
        public override System.IntPtr AsNativeInt() {
            if ((System.IntPtr.Size) == (4)) {
                return new System.IntPtr(((int)(longValue)));
            }
            return new System.IntPtr((longValue));
        }

        /// <summary>
        /// The uint cast trims to 32 bits before widening, because UIntPtr(ulong) throws in a
        /// 32-bit process for values above uint.MaxValue.
        /// </summary>
        public override System.UIntPtr ToUIntPtr() {
            if ((System.UIntPtr.Size) == (4)) {
                return new System.UIntPtr(((ulong)((uint)(longValue))));
            }
            return new System.UIntPtr(((ulong)(longValue)));
        }

        public override System.TypeCode GetTypeCode() {
            return (System.TypeCode.Int64);
        }

        public override float AsSingle() {
            return ((float)(((long)(longValue))));
        }

        public override byte AsByte() {
            return ((byte)(((long)(longValue))));
        }

        public override double AsDouble() {
            return ((double)((longValue)));
        }

        public override sbyte AsSByte() {
            return ((sbyte)(((long)(longValue))));
        }

        public override object ToObject() {
            return (longValue);
        }

        /// <summary>
        /// Convert.ToInt64 accepts any convertible value. Floating-point input is rounded to the
        /// nearest integer with ties to even, e.g. 2.5 becomes 2, and out-of-range input throws
        /// OverflowException.
        /// </summary>
        public override void SetValue(object value) {
            longValue = ((long)(System.Convert.ToInt64(value)));
        }

        public override char AsChar() {
            return ((char)(((long)(longValue))));
        }

        public override ushort AsUInt16() {
            return ((ushort)(((long)(longValue))));
        }

        public override short AsInt16() {
            return ((short)(((long)(longValue))));
        }

        /// <summary>
        /// Reinterprets the bits without a range check, so -1 becomes ulong.MaxValue.
        /// </summary>
        public override ValueAccessors.StackValue ToUnsignedValue() {
            return new ValueAccessors.UInt64Value((ulong)(longValue));
        }

        public override int AsInt32() {
            return ((int)(((long)(longValue))));
        }

        /// <summary>
        /// The right-hand constant reduces to zero, so every nonzero value, negative ones included,
        /// is true; -1 reads as 0xFFFFFFFFFFFFFFFF, which is greater than 0.
        /// </summary>
        public override bool AsBoolean() {
            return (((ulong)(longValue)) > ((ulong)(((long)(((uint)(((int)(0)))))))));
        }

        /// <summary>
        /// Returns an Int32Value of 2 when the operands are equal, 16 when left is greater and 32
        /// otherwise. Only the ordering depends on isUnsigned: -1 against 1 gives 16 unsigned,
        /// since -1 reads as ulong.MaxValue, but 32 signed.
        /// </summary>
        public static ValueAccessors.StackValue Compare(ValueAccessors.StackValue left, ValueAccessors.StackValue right, bool isUnsigned) {
            if (isUnsigned) {
                ulong unsignedLeft = ((ValueAccessors.StackValue)left).AsUInt64();
                ulong unsignedRight = ((ValueAccessors.StackValue)right).AsUInt64();
                if (unsignedLeft == unsignedRight) {
                    return new ValueAccessors.Int32Value(2);
                }
                if (unsignedLeft > unsignedRight) {
                    return new ValueAccessors.Int32Value(16);
                }
                return new ValueAccessors.Int32Value(32);
            }
            else
            {
                long x = ((ValueAccessors.StackValue)left).AsInt64();
                long r = ((ValueAccessors.StackValue)right).AsInt64();
                if (((long)(x)) == ((long)(r))) {
                    return new ValueAccessors.Int32Value(2);
                }
                if (((long)(x)) > ((long)(r))) {
                    return new ValueAccessors.Int32Value(16);
                }
                return new ValueAccessors.Int32Value(32);
            }
        }

        public override ValueAccessors.StackValue Dereference() {
            return ((ValueAccessors.StackValue)(new ValueAccessors.Int64Value((longValue))));
        }

        /// <summary>
        /// Goes through AsNativeInt, so on a 4-byte platform the pointer is built from the low 32
        /// bits only.
        /// </summary>
        public override unsafe void* AsPointer() {
            System.IntPtr h = ((ValueAccessors.StackValue)(((ValueAccessors.StackValue)(this)))).AsNativeInt();
            return h.ToPointer();
        }

        /// <summary>
        /// The unsigned checked path throws when the true product exceeds ulong.MaxValue, e.g. 2^32
        /// * 2^32. Unchecked, only the low 64 bits are kept.
        /// </summary>
        public static ValueAccessors.StackValue Multiply(ValueAccessors.StackValue left, ValueAccessors.StackValue right, bool checkOverflow, bool isUnsigned) {
            if (isUnsigned)
            {
                ulong unsignedLeft = ((ValueAccessors.StackValue)(left)).AsUInt64();
                ulong unsignedRight = ((ValueAccessors.StackValue)(right)).AsUInt64();
                if (checkOverflow) {
                    return ((ValueAccessors.StackValue)(new ValueAccessors.Int64Value((long)(checked(unsignedLeft * unsignedRight)))));
                }
                return ((ValueAccessors.StackValue)(new ValueAccessors.Int64Value((long)(unchecked(unsignedLeft * unsignedRight)))));
            }
            long signedLeft = ((ValueAccessors.StackValue)(left)).AsInt64();
            long signedRight = ((ValueAccessors.StackValue)(right)).AsInt64();
            if (checkOverflow)
            {
                return ((ValueAccessors.StackValue)(new ValueAccessors.Int64Value(checked(signedLeft * signedRight))));
            }
            return ((ValueAccessors.StackValue)(new ValueAccessors.Int64Value(unchecked(signedLeft * signedRight))));
        }
    }

    private sealed partial class SingleValue : ValueAccessors.AccessorBase {
        /// <summary>
        /// Holds the single-precision value that every conversion in this class reads.
        /// </summary>
        private float floatValue;

        public static ValueAccessors.StackValue Negate(ValueAccessors.StackValue value) {
            return new ValueAccessors.SingleValue(-((float)(((ValueAccessors.StackValue)(value)).AsSingle())));
        }

        /// <summary>
        /// Casting a float to an integer drops the fraction toward zero, e.g. 200.7f becomes 200.
        /// </summary>
        public override byte AsByte() {
            return ((byte)(((float)(floatValue))));
        }

        /// <summary>
        /// Goes through ushort because char is a 16-bit code unit; 65.9f truncates to 65, the code
        /// of 'A'.
        /// </summary>
        public override char AsChar() {
            return ((char)((ushort)(floatValue)));
        }

        public override float AsSingle() {
            return (floatValue);
        }

        /// <summary>
        /// The integer width follows the platform pointer size, truncating the fraction toward zero
        /// in both branches.
        /// </summary>
        public override System.IntPtr AsNativeInt() {
            if ((System.IntPtr.Size) == (4)) {
                return new System.IntPtr(
                    (int)(((float)(floatValue))));
            }
            return new System.IntPtr(((long)(((float)(floatValue)))));
        }
    }

}
