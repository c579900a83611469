/*
 * Defines value slots for the dispatcher's evaluation stack: a 64-bit integer slot with a right
 * shift, single- and double-precision slots with static arithmetic and comparison helpers, and
 * string, 16-bit integer and boolean slots. Most slots store one typed field, convert it to other
 * primitive types with plain C# casts, return it boxed through GetObject and replace it through
 * SetObject. The binary helpers read both operands through conversion methods, so any StackValue
 * can be an operand. They wrap the result in a new slot of their own type, except Compare, which
 * yields an Int32Accessor code.
 */
using System;

public partial class CallDispatcher
{
    /// <summary>
    ///     64-bit integer slot
    /// </summary>
    private sealed partial class Int64Accessor : Accessor
    {
        /// <summary>
        ///     Shift the left operand right by the right operand, keeping the low six bits of the count
        /// </summary>
        public static StackValue ShiftRight(StackValue left, StackValue right, bool isUnsigned)
        {
            // The unsigned path takes the left operand as a ulong, so the shift fills vacated high
            // bits with zeros. The signed path below shifts a long, which copies the sign bit: -8
            // shifted right by 1 gives -4.
            if (isUnsigned)
            {
                ulong unsignedValue = left.ToUInt64();
                int unsignedCount = right.ToInt322();
                // Masking with 63 keeps the count in 0..63, so a count of 65 shifts by 1 and a
                // count of 64 shifts by 0. The shifted ulong is cast back to long, keeping its
                // bits, for storage.
                return new Int64Accessor((long)(unsignedValue >> (unsignedCount & 63)));
            }

            long signedValue = left.ToInt642();
            int signedCount = right.ToInt322();
            // The same 63 mask applies here, so the signed shift never sees a count outside 0..63.
            return new Int64Accessor(signedValue >> (signedCount & 63));
        }


        /// <summary>
        ///     Get the stored value as sbyte
        /// </summary>
        public override sbyte ToSByte()
        {
            // Only the low eight bits of the stored long survive the default unchecked cast, so
            // 300 becomes 44.
            return (sbyte)longValue;
        }


        public Int64Accessor(long value)
        {
            longValue = value;
        }
    }


    /// <summary>
    ///     Single-precision floating point slot
    /// </summary>
    private sealed class BranchOperation : Accessor
    {
        /// <summary>
        /// The float backing this slot; every conversion below starts from it.
        /// </summary>
        private float singleValue;


        public BranchOperation(float value)
        {
            singleValue = value;
        }


        public override StackValue Unwrap()
        {
            // Returns a separate slot holding the same float, so a later SetObject on either
            // instance leaves the other unchanged.
            return new BranchOperation(singleValue);
        }


        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            // When isUnsigned is set, each operand first goes through Identity before being read
            // as a float.
            float x = (isUnsigned ? left.Identity() : left).ToSingle();
            float y = (isUnsigned ? right.Identity() : right).ToSingle();
            // Float multiplication does not throw; a result beyond float range becomes an
            // infinity.
            return new BranchOperation(x * y);
        }


        public override sbyte ToSByte()
        {
            return (sbyte)singleValue;
        }


        public override char ToChar()
        {
            // Converts through ushort first, so the char takes the 16-bit unsigned value of the
            // truncated float: 65.7f becomes 65, which is 'A'.
            return (char)(ushort)singleValue;
        }


        public override double ToDouble()
        {
            // Widening float to double is exact, so no precision is lost.
            return singleValue;
        }


        public override object GetObject()
        {
            // Boxes the value as a float, not a double, so callers that unbox it must unbox to
            // float.
            return singleValue;
        }


        public override byte ToByte()
        {
            return (byte)singleValue;
        }


        public override ushort ToUInt16()
        {
            return (ushort)singleValue;
        }


        public override ulong ToUInt64()
        {
            return (ulong)singleValue;
        }


        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
        {
            float x = (isUnsigned ? left.Identity() : left).ToSingle();
            float y = (isUnsigned ? right.Identity() : right).ToSingle();
            // Float division by zero does not throw: 1f / 0f yields positive infinity and 0f / 0f
            // yields NaN.
            return new BranchOperation(x / y);
        }


        public override IntPtr ToIntPtr()
        {
            long value;
            // On 4-byte pointers the float is truncated through int because new IntPtr(long)
            // throws OverflowException in a 32-bit process for values outside int range. Wider
            // pointers take the long path.
            if (IntPtr.Size != 4)
            {
                value = (long)singleValue;
            }
            else
            {
                value = (int)singleValue;
            }
            return new IntPtr(value);
        }


        public override float ToSingle()
        {
            return singleValue;
        }


        /// <summary>
        ///     Compare two operands: 32 when equal, 8 when greater, 64 otherwise
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
        {
            float x = (isUnsigned ? left.Identity() : left).ToSingle();
            float y = (isUnsigned ? right.Identity() : right).ToSingle();

            int result;
            // With x = 2.5 and y = 1.0 the equality test fails and the next test picks 8. With x =
            // 1.0 and y = 2.5 both tests fail, giving 64. A NaN operand makes both tests false, so
            // it also gives 64.
            if (x == y)
            {
                result = 32;
            }
            else if (x > y)
            {
                result = 8;
            }
            else
            {
                result = 64;
            }
            // The code is returned in a 32-bit integer slot rather than a float slot.
            return new Int32Accessor(result);
        }


        public static StackValue Negate(StackValue operand)
        {
            // The operand is read through ToSingle, so an operand of any slot type is converted
            // first; negating 0f gives -0f.
            return new BranchOperation(-operand.ToSingle());
        }


        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            float x = (isUnsigned ? left.Identity() : left).ToSingle();
            float y = (isUnsigned ? right.Identity() : right).ToSingle();
            return new BranchOperation(x - y);
        }


        public override uint ToUInt32()
        {
            return (uint)singleValue;
        }


        public override short ToInt16()
        {
            return (short)singleValue;
        }


        public override void SetObject(object value)
        {
            // Convert.ToSingle accepts any IConvertible value, such as a boxed int or a numeric
            // string. The double slot's SetObject instead unboxes directly.
            singleValue = Convert.ToSingle(value);
        }


        public override int ToInt322()
        {
            // The cast truncates toward zero, so 2.9f becomes 2 and -2.9f becomes -2.
            return (int)singleValue;
        }


        public override TypeCode GetTypeCode()
        {
            return TypeCode.Single;
        }


        public override long ToInt642()
        {
            return (long)singleValue;
        }


        public override UIntPtr ToUIntPtr()
        {
            ulong value;
            // As in ToIntPtr, 4-byte pointers take the uint path, since new UIntPtr(ulong) throws
            // OverflowException in a 32-bit process above the uint range.
            if (IntPtr.Size == 4)
            {
                value = (uint)singleValue;
            }
            else
            {
                value = (ulong)singleValue;
            }
            return new UIntPtr(value);
        }


        public override bool ToBoolean()
        {
            // Convert.ToBoolean returns true for any nonzero float, so only 0f and -0f read as
            // false.
            return Convert.ToBoolean(singleValue);
        }


        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            float x = (isUnsigned ? left.Identity() : left).ToSingle();
            float y = (isUnsigned ? right.Identity() : right).ToSingle();
            return new BranchOperation(x + y);
        }
    }


    /// <summary>
    ///     Double-precision floating point slot
    /// </summary>
    private sealed class ArrayValue : Accessor
    {
        /// <summary>
        /// The double backing this slot; every conversion below starts from it.
        /// </summary>
        private double doubleValue;


        public ArrayValue(double value)
        {
            doubleValue = value;
        }


        public override UIntPtr ToUIntPtr()
        {
            ulong value;
            if (IntPtr.Size != 4)
            {
                value = (ulong)doubleValue;
            }
            else
            {
                value = (uint)doubleValue;
            }
            return new UIntPtr(value);
        }


        public override StackValue Unwrap()
        {
            return new ArrayValue(doubleValue);
        }


        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            // As in the float helpers, isUnsigned routes each operand through Identity before it
            // is read, here as a double.
            double x = (isUnsigned ? left.Identity() : left).ToDouble();
            double y = (isUnsigned ? right.Identity() : right).ToDouble();
            return new ArrayValue(x - y);
        }


        public override ulong ToUInt64()
        {
            return (ulong)doubleValue;
        }


        public override object GetObject()
        {
            // Boxes the value as a double.
            return doubleValue;
        }


        public override ushort ToUInt16()
        {
            return (ushort)doubleValue;
        }


        /// <summary>
        ///     Compare two operands: 32 when equal, 8 when greater, 64 otherwise
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
        {
            double x = (isUnsigned ? left.Identity() : left).ToDouble();
            double y = (isUnsigned ? right.Identity() : right).ToDouble();

            int result;
            // Uses the same codes as the float Compare: 3.0 against 3.0 gives 32, and any NaN
            // operand falls through to 64.
            if (x == y)
            {
                result = 32;
            }
            else if (x > y)
            {
                result = 8;
            }
            else
            {
                result = 64;
            }
            return new Int32Accessor(result);
        }


        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
        {
            double x = (isUnsigned ? left.Identity() : left).ToDouble();
            double y = (isUnsigned ? right.Identity() : right).ToDouble();
            // Double division by zero yields an infinity or NaN rather than throwing.
            return new ArrayValue(x / y);
        }


        public override int ToInt322()
        {
            return (int)doubleValue;
        }


        public override byte ToByte()
        {
            return (byte)doubleValue;
        }


        public override bool ToBoolean()
        {
            // Any nonzero double, including NaN, reads as true; only zero reads as false.
            return Convert.ToBoolean(doubleValue);
        }


        public override short ToInt16()
        {
            return (short)doubleValue;
        }


        public static StackValue Negate(StackValue operand)
        {
            return new ArrayValue(-operand.ToDouble());
        }


        public override IntPtr ToIntPtr()
        {
            long value;
            if (IntPtr.Size != 4)
            {
                value = (long)doubleValue;
            }
            else
            {
                value = (int)doubleValue;
            }
            return new IntPtr(value);
        }


        public override float ToSingle()
        {
            // Narrowing rounds to the nearest float, and magnitudes beyond float range become
            // infinity.
            return (float)doubleValue;
        }


        public override sbyte ToSByte()
        {
            return (sbyte)doubleValue;
        }


        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            double x = (isUnsigned ? left.Identity() : left).ToDouble();
            double y = (isUnsigned ? right.Identity() : right).ToDouble();
            return new ArrayValue(x + y);
        }


        public override void SetObject(object value)
        {
            // Unboxing with a cast requires the boxed object to be exactly a double. A boxed float
            // or int throws InvalidCastException here.
            doubleValue = (double)value;
        }


        public override TypeCode GetTypeCode()
        {
            return TypeCode.Double;
        }


        public override long ToInt642()
        {
            return (long)doubleValue;
        }


        public override uint ToUInt32()
        {
            return (uint)doubleValue;
        }


        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            double x = (isUnsigned ? left.Identity() : left).ToDouble();
            double y = (isUnsigned ? right.Identity() : right).ToDouble();
            return new ArrayValue(x * y);
        }


        public override Type GetSystemType()
        {
            return typeof(double);
        }


        public override double ToDouble()
        {
            return doubleValue;
        }


        public override char ToChar()
        {
            // Goes through ushort as the float slot does, so 66.2 becomes 'B'.
            return (char)(ushort)doubleValue;
        }
    }


    /// <summary>
    ///     String slot
    /// </summary>
    private sealed partial class StringValue : Accessor
    {
        /// <summary>
        /// Holds the string or null; null is the only state that ToBoolean reports as false.
        /// </summary>
        private string stringValue;


        public override TypeCode GetTypeCode()
        {
            // Reports Object rather than String as the type code.
            return TypeCode.Object;
        }


        public override string ToString()
        {
            return stringValue;
        }


        public override StackValue Unwrap()
        {
            return new StringValue(stringValue);
        }


        public override object GetObject()
        {
            return stringValue;
        }


        public override void SetObject(object value)
        {
            // Convert.ToString turns a null object into an empty string. The explicit check keeps
            // null as null, so ToBoolean still reports false for it; other values become their
            // string form.
            stringValue = value == null ? null : Convert.ToString(value);
        }


        public override bool ToBoolean()
        {
            return stringValue != null;
        }
    }


    /// <summary>
    ///     16-bit signed integer slot
    /// </summary>
    private sealed class Int16Item : StackValue
    {
        private short shortValue;


        public Int16Item(short value)
        {
            shortValue = value;
        }


        public override Type GetSystemType()
        {
            return typeof(short);
        }


        public override Accessor AsConstant()
        {
            // Widens the short to int before wrapping, so the constant is a 32-bit slot and -5
            // stays -5 through sign extension.
            return new Int32Accessor(ToInt322());
        }


        public override uint ToUInt32()
        {
            // Casting a negative short to uint sign-extends, so -1 becomes 4294967295.
            return (uint)shortValue;
        }


        public override short ToInt16()
        {
            return shortValue;
        }


        public override ushort ToUInt16()
        {
            // The bits are kept, so -1 becomes 65535.
            return (ushort)shortValue;
        }


        public override int ToInt322()
        {
            return shortValue;
        }


        public override StackValue Unwrap()
        {
            return new Int16Item(shortValue);
        }


        public override void SetObject(object value)
        {
            shortValue = Convert.ToInt16(value);
        }


        public override sbyte ToSByte()
        {
            // Only the low byte is kept, so 200 becomes -56.
            return (sbyte)shortValue;
        }


        public override object GetObject()
        {
            return shortValue;
        }


        public override byte ToByte()
        {
            // Only the low eight bits are kept, so -1 becomes 255.
            return (byte)shortValue;
        }
    }


    /// <summary>
    ///     16-bit unsigned integer slot
    /// </summary>
    private sealed partial class UInt16Item : StackValue
    {
        private ushort ushortValue;


        public override short ToInt16()
        {
            // Values above 32767 wrap to negative, so 65535 becomes -1.
            return (short)ushortValue;
        }


        public override byte ToByte()
        {
            return (byte)ushortValue;
        }


        public override ushort ToUInt16()
        {
            return ushortValue;
        }


        public override int ToInt322()
        {
            // Widening zero-extends, so 65535 stays 65535.
            return ushortValue;
        }


        public override void SetObject(object value)
        {
            ushortValue = Convert.ToUInt16(value);
        }


        public override StackValue Unwrap()
        {
            return new UInt16Item(ushortValue);
        }


        public override Accessor AsConstant()
        {
            // The constant is never negative because ToInt322 zero-extends the ushort.
            return new Int32Accessor(ToInt322());
        }


        public override uint ToUInt32()
        {
            return ushortValue;
        }


        public override object GetObject()
        {
            return ushortValue;
        }


        public override sbyte ToSByte()
        {
            // Only the low byte is kept, so 200 becomes -56.
            return (sbyte)ushortValue;
        }
    }


    /// <summary>
    ///     Boolean slot
    /// </summary>
    private sealed partial class BoolValue : StackValue
    {
        /// <summary>
        /// The flag backing the boolean slot.
        /// </summary>
        private bool boolValue;


        public override Accessor AsConstant()
        {
            // Turns the flag into a 32-bit constant slot through ToInt322, as the 16-bit slots do.
            return new Int32Accessor(ToInt322());
        }


        public override void SetObject(object value)
        {
            // Convert.ToBoolean treats nonzero numbers as true, accepts strings only if they read
            // True or False, and returns false for a null object.
            boolValue = Convert.ToBoolean(value);
        }
    }
}
