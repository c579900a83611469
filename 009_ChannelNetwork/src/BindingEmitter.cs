using System;

public partial class BindingEmitter
{
    private sealed partial class FloatValue : BindingEmitter.AccessorBase
    {
        /// <summary>
        /// The operands need not be FloatValue: any StackValue works, since each is read through
        /// ToSingle, optionally after ToUnsigned. Float subtraction never throws, so an
        /// out-of-range result becomes an infinity rather than an error.
        /// </summary>
        public static BindingEmitter.StackValue Subtract(BindingEmitter.StackValue value1, BindingEmitter.StackValue value2, bool checkOverflow, bool isUnsigned)
        {
            float left = (isUnsigned ? value1.ToUnsigned() : value1).ToSingle();
            float right = (isUnsigned ? value2.ToUnsigned() : value2).ToSingle();
            return new BindingEmitter.FloatValue(left - right);
        }

        /// <summary>
        /// The cast is picked by IntPtr.Size so the value goes through a 32-bit uint in a 32-bit
        /// process and a 64-bit ulong otherwise, matching pointer width. The fraction is dropped
        /// toward zero, for example 3.7f becomes 3.
        /// </summary>
        public override UIntPtr ToUIntPtr()
        {
            if (IntPtr.Size == 4)
            {
                return new UIntPtr((uint)floatValue);
            }
            return new UIntPtr((ulong)floatValue);
        }

        /// <summary>
        /// Converts both operands with ToSingle, so a DoubleValue operand is narrowed to float
        /// before the addition and can lose precision.
        /// </summary>
        public static BindingEmitter.StackValue Add(BindingEmitter.StackValue value1, BindingEmitter.StackValue value2, bool checkOverflow, bool isUnsigned)
        {
            float left = (isUnsigned ? value1.ToUnsigned() : value1).ToSingle();
            float right = (isUnsigned ? value2.ToUnsigned() : value2).ToSingle();
            return new BindingEmitter.FloatValue(left + right);
        }

        public override System.TypeCode GetTypeCode()
        {
            return System.TypeCode.Single;
        }
    }

    private sealed partial class DoubleValue : BindingEmitter.AccessorBase
    {
        /// <summary>
        /// This is the only state of the wrapper. Every conversion reads it and SetRaw replaces it.
        /// </summary>
        private double doubleValue;

        /// <summary>
        /// Narrowing can overflow to infinity, for example 1e300 becomes +Infinity, or lose digits
        /// of precision.
        /// </summary>
        public override float ToSingle()
        {
            return (float)doubleValue;
        }

        /// <summary>
        /// Drops the fraction toward zero, so 2.9 yields 2.
        /// </summary>
        public override ulong ToUInt64()
        {
            return (ulong)doubleValue;
        }

        public static BindingEmitter.StackValue Subtract(BindingEmitter.StackValue value1, BindingEmitter.StackValue value2, bool checkOverflow, bool isUnsigned)
        {
            double left = (isUnsigned ? value1.ToUnsigned() : value1).ToDouble();
            double right = (isUnsigned ? value2.ToUnsigned() : value2).ToDouble();
            return new BindingEmitter.DoubleValue(left - right);
        }

        /// <summary>
        /// Convert.ToBoolean(double) tests for nonzero, so 0.0 gives false while any other value,
        /// NaN included, gives true.
        /// </summary>
        public override bool ToBoolean()
        {
            return Convert.ToBoolean(doubleValue);
        }

        /// <summary>
        /// Operands are read as double, so integer operands are converted first and a product
        /// beyond double range becomes an infinity instead of throwing.
        /// </summary>
        public static BindingEmitter.StackValue Multiply(BindingEmitter.StackValue value1, BindingEmitter.StackValue value2, bool checkOverflow, bool isUnsigned)
        {
            double left = (isUnsigned ? value1.ToUnsigned() : value1).ToDouble();
            double right = (isUnsigned ? value2.ToUnsigned() : value2).ToDouble();
            return new BindingEmitter.DoubleValue(left * right);
        }

        /// <summary>
        /// IEEE 754 division never throws here: 1.0 / 0.0 yields +Infinity and 0.0 / 0.0 yields
        /// NaN, both wrapped in a new DoubleValue.
        /// </summary>
        public static BindingEmitter.StackValue Divide(BindingEmitter.StackValue value1, BindingEmitter.StackValue value2, bool isUnsigned)
        {
            double left = (isUnsigned ? value1.ToUnsigned() : value1).ToDouble();
            double right = (isUnsigned ? value2.ToUnsigned() : value2).ToDouble();
            return new BindingEmitter.DoubleValue(left / right);
        }

        public override UIntPtr ToUIntPtr()
        {
            if (IntPtr.Size == 4)
            {
                return new UIntPtr((uint)doubleValue);
            }
            return new UIntPtr((ulong)doubleValue);
        }

        public override uint ToUInt32()
        {
            return (uint)doubleValue;
        }

        public override short ToInt16()
        {
            return (short)doubleValue;
        }

        public override object GetRaw()
        {
            return doubleValue;
        }

        public override ushort ToUInt16()
        {
            return (ushort)doubleValue;
        }

        /// <summary>
        /// Going through ushort makes the result the UTF-16 code unit of the truncated value, so
        /// 65.9 becomes 65 and then the char with code 65.
        /// </summary>
        public override char ToChar()
        {
            return (char)(ushort)doubleValue;
        }

        public override System.TypeCode GetTypeCode()
        {
            return System.TypeCode.Double;
        }

        public static BindingEmitter.StackValue Negate(BindingEmitter.StackValue value1)
        {
            return new BindingEmitter.DoubleValue(-value1.ToDouble());
        }

        public override long ToInt642()
        {
            return (long)doubleValue;
        }

        public override int ToInt32()
        {
            return (int)doubleValue;
        }

        /// <summary>
        /// On a 32-bit process the value is narrowed to int before building the pointer, and on
        /// 64-bit to long, so the pointer always matches the native width.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            if (IntPtr.Size == 4)
            {
                int intValue = (int)doubleValue;
                return new IntPtr(intValue);
            }
            return new IntPtr((long)doubleValue);
        }

        public static BindingEmitter.StackValue Add(BindingEmitter.StackValue value1, BindingEmitter.StackValue value2, bool checkOverflow, bool isUnsigned)
        {
            double left = (isUnsigned ? value1.ToUnsigned() : value1).ToDouble();
            double right = (isUnsigned ? value2.ToUnsigned() : value2).ToDouble();
            return new BindingEmitter.DoubleValue(left + right);
        }

        public override sbyte ToSByte()
        {
            return (sbyte)doubleValue;
        }

        /// <summary>
        /// This is an unboxing cast, so value must be a boxed double exactly. A boxed float or int
        /// throws InvalidCastException, unlike the Convert-based SetRaw of the integer wrappers.
        /// </summary>
        public override void SetRaw(object value)
        {
            doubleValue = (double)value;
        }

        /// <summary>
        /// Returns a separate wrapper, so a later SetRaw on the copy leaves this instance
        /// unchanged.
        /// </summary>
        public override BindingEmitter.StackValue Copy()
        {
            return new BindingEmitter.DoubleValue(doubleValue);
        }

        public override byte ToByte()
        {
            return (byte)doubleValue;
        }

        /// <summary>
        /// Yields 64 when the two doubles are equal, 16 when left is greater and 1 otherwise. For
        /// example 2.0 against 1.0 gives 16. A comparison involving NaN is neither equal nor
        /// greater, so it falls through to 1.
        /// </summary>
        public static BindingEmitter.StackValue CompareTo(BindingEmitter.StackValue value1, BindingEmitter.StackValue value2, bool isUnsigned)
        {
            double left = (isUnsigned ? value1.ToUnsigned() : value1).ToDouble();
            double right = (isUnsigned ? value2.ToUnsigned() : value2).ToDouble();
            int result;
            if (left == right)
            {
                result = 64;
            }
            else if (left > right)
            {
                result = 16;
            }
            else
            {
                result = 1;
            }
            return new BindingEmitter.IntValue(result);
        }

        public override double ToDouble()
        {
            return doubleValue;
        }
    }

    private sealed partial class BoxedString : BindingEmitter.AccessorBase
    {
        /// <summary>
        /// May be null. SetRaw stores null unchanged, and ToBoolean uses null to mean false.
        /// </summary>
        private string stringValue;

        public override string ToString()
        {
            return stringValue;
        }

        /// <summary>
        /// Any non-null string, whatever its content, counts as true.
        /// </summary>
        public override bool ToBoolean()
        {
            return stringValue != null;
        }

        /// <summary>
        /// Reports Object rather than String, so callers switching on the type code treat this
        /// wrapper as a reference.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        public override BindingEmitter.StackValue Copy()
        {
            return new BindingEmitter.BoxedString(stringValue);
        }

        public override object GetRaw()
        {
            return stringValue;
        }

        public override void SetRaw(object value)
        {
            // A non-null value is formatted by Convert.ToString with the current culture, so a
            // boxed 1.5 can become "1.5" or "1,5" depending on the culture.
            stringValue = value == null ? null : Convert.ToString(value);
        }
    }

    /// <summary>
    /// Holds a 16-bit signed value. Conversions to wider signed types keep the sign, while unsigned
    /// casts reinterpret it.
    /// </summary>
    private sealed class BoxedInt16 : BindingEmitter.StackValue
    {
        private short shortValue;

        public override Type GetValueType()
        {
            return typeof(short);
        }

        /// <summary>
        /// Keeps the low 8 bits, so 300 becomes 44 and -1 becomes 255.
        /// </summary>
        public override byte ToByte()
        {
            return (byte)shortValue;
        }

        public override void SetRaw(object value)
        {
            // Convert.ToInt16 accepts any convertible input but throws OverflowException outside
            // short range, for example for 40000.
            shortValue = Convert.ToInt16(value);
        }

        public override short ToInt16()
        {
            return shortValue;
        }

        public override BindingEmitter.StackValue Copy()
        {
            return new BindingEmitter.BoxedInt16(shortValue);
        }

        /// <summary>
        /// Widens to IntValue so arithmetic works on 32-bit ints. The sign carries over, so -5
        /// stays -5.
        /// </summary>
        public override BindingEmitter.AccessorBase ToTypedValue()
        {
            return new BindingEmitter.IntValue(ToInt32());
        }

        public override ushort ToUInt16()
        {
            return (ushort)shortValue;
        }

        public override uint ToUInt32()
        {
            // The value is sign-extended before reinterpreting, so -1 becomes 4294967295.
            return (uint)shortValue;
        }

        public override int ToInt32()
        {
            return shortValue;
        }

        public override object GetRaw()
        {
            return shortValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)shortValue;
        }

        public BoxedInt16(short value)
        {
            shortValue = value;
        }
    }

    private sealed partial class BoxedUInt16 : BindingEmitter.StackValue
    {
        /// <summary>
        /// Holds a 16-bit unsigned value. Widening conversions zero-extend it.
        /// </summary>
        private ushort ushortValue;

        public override object GetRaw()
        {
            return ushortValue;
        }

        public override int ToInt32()
        {
            // Zero-extends, so 65535 stays 65535 rather than turning negative.
            return ushortValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)ushortValue;
        }

        public override void SetRaw(object value)
        {
            ushortValue = Convert.ToUInt16(value);
        }

        public override BindingEmitter.AccessorBase ToTypedValue()
        {
            return new BindingEmitter.IntValue(ToInt32());
        }

        public override uint ToUInt32()
        {
            return ushortValue;
        }

        public override byte ToByte()
        {
            return (byte)ushortValue;
        }

        public override ushort ToUInt16()
        {
            return ushortValue;
        }

        public override BindingEmitter.StackValue Copy()
        {
            return new BindingEmitter.BoxedUInt16(ushortValue);
        }

        /// <summary>
        /// Reinterprets the 16 bits as signed, so values above 32767 turn negative, for example
        /// 65535 becomes -1.
        /// </summary>
        public override short ToInt16()
        {
            return (short)ushortValue;
        }
    }

    private sealed class BoolValue : BindingEmitter.StackValue
    {
        private bool boolValue;

        public override BindingEmitter.StackValue Copy()
        {
            return new BindingEmitter.BoolValue(boolValue);
        }

        public override int ToInt32()
        {
            // Encodes true as 1 and false as 0. ToTypedValue relies on this when it promotes to
            // IntValue.
            return boolValue ? 1 : 0;
        }

        public override void SetRaw(object value)
        {
            // Convert.ToBoolean treats a nonzero number as true and parses "True" or "False" from
            // a string. Other strings throw FormatException.
            boolValue = Convert.ToBoolean(value);
        }

        public override BindingEmitter.AccessorBase ToTypedValue()
        {
            return new BindingEmitter.IntValue(ToInt32());
        }

        public override object GetRaw()
        {
            return boolValue;
        }

        public BoolValue(bool value)
        {
            boolValue = value;
        }
    }

    private sealed class BoxedChar : BindingEmitter.StackValue
    {
        private char charValue;

        public override sbyte ToSByte()
        {
            return (sbyte)charValue;
        }

        public override byte ToByte()
        {
            return (byte)charValue;
        }

        public override ushort ToUInt16()
        {
            return charValue;
        }

        public override int ToInt32()
        {
            return charValue;
        }

        public override BindingEmitter.AccessorBase ToTypedValue()
        {
            return new BindingEmitter.IntValue(ToInt32());
        }

        public override short ToInt16()
        {
            return (short)charValue;
        }

        public override uint ToUInt32()
        {
            return charValue;
        }

        public override object GetRaw()
        {
            return charValue;
        }

        public override void SetRaw(object value)
        {
            // Convert.ToChar takes a one-character string or an integer in char range. An integer
            // outside that range throws OverflowException.
            charValue = Convert.ToChar(value);
        }

        public override BindingEmitter.StackValue Copy()
        {
            return new BindingEmitter.BoxedChar(charValue);
        }

        public BoxedChar(char value)
        {
            charValue = value;
        }
    }

    private sealed partial class BoxedByte : BindingEmitter.StackValue
    {
        private byte byteValue;

        /// <summary>
        /// Zero-extends, so a byte value of 200 stays 200 in every wider signed type.
        /// </summary>
        public override short ToInt16()
        {
            return byteValue;
        }

        public override uint ToUInt32()
        {
            return byteValue;
        }

        public override BindingEmitter.AccessorBase ToTypedValue()
        {
            return new BindingEmitter.IntValue(ToInt32());
        }

        public override int ToInt32()
        {
            return byteValue;
        }

        public override sbyte ToSByte()
        {
            // Reinterprets the byte as signed, so 200 becomes -56.
            return (sbyte)byteValue;
        }

        public override object GetRaw()
        {
            return byteValue;
        }

        public override BindingEmitter.StackValue Copy()
        {
            return new BindingEmitter.BoxedByte(byteValue);
        }

        public override void SetRaw(object value)
        {
            // Convert.ToByte throws OverflowException for values outside 0 to 255, for example 256
            // or -1.
            byteValue = Convert.ToByte(value);
        }

        public override byte ToByte()
        {
            return byteValue;
        }

        public override ushort ToUInt16()
        {
            return byteValue;
        }
    }

    private sealed class BoxedSByte : BindingEmitter.StackValue
    {
        private sbyte sbyteValue;

        public override object GetRaw()
        {
            return sbyteValue;
        }

        public override int ToInt32()
        {
            return sbyteValue;
        }

        public override BindingEmitter.StackValue Copy()
        {
            return new BindingEmitter.BoxedSByte(sbyteValue);
        }

        /// <summary>
        /// Sign-extends first, so -1 becomes 65535.
        /// </summary>
        public override ushort ToUInt16()
        {
            return (ushort)sbyteValue;
        }

        public override byte ToByte()
        {
            return (byte)sbyteValue;
        }

        public override short ToInt16()
        {
            return sbyteValue;
        }

        public override uint ToUInt32()
        {
            // Sign-extends and reinterprets, so -1 becomes 4294967295.
            return (uint)sbyteValue;
        }

        public override BindingEmitter.AccessorBase ToTypedValue()
        {
            return new BindingEmitter.IntValue(ToInt32());
        }

        public override void SetRaw(object value)
        {
            sbyteValue = Convert.ToSByte(value);
        }

        public override sbyte ToSByte()
        {
            return sbyteValue;
        }

        public BoxedSByte(sbyte value)
        {
            sbyteValue = value;
        }
    }

    private sealed partial class BoxedUInt32 : BindingEmitter.StackValue
    {
        private uint uintValue;

        public override BindingEmitter.StackValue Copy()
        {
            return new BindingEmitter.BoxedUInt32(uintValue);
        }

        public override int ToInt32()
        {
            // Reinterprets the 32 bits, so 4294967295 becomes -1.
            return (int)uintValue;
        }

        public override byte ToByte()
        {
            return (byte)uintValue;
        }

        public override short ToInt16()
        {
            return (short)uintValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)uintValue;
        }

        public override BindingEmitter.AccessorBase ToTypedValue()
        {
            // ToTypedValue goes through ToInt32, so the IntValue holds the same bit pattern and
            // any uint above int.MaxValue appears negative.
            return new BindingEmitter.IntValue(ToInt32());
        }

        public override uint ToUInt32()
        {
            return uintValue;
        }

        public override ushort ToUInt16()
        {
            return (ushort)uintValue;
        }

        public override void SetRaw(object value)
        {
            uintValue = Convert.ToUInt32(value);
        }

        public override object GetRaw()
        {
            return uintValue;
        }
    }

    private sealed partial class ULongValue : BindingEmitter.StackValue
    {
        private ulong ulongValue;

        public override ushort ToUInt16()
        {
            return (ushort)ulongValue;
        }

        public override void SetRaw(object value)
        {
            // Convert.ToUInt64 throws OverflowException for negative inputs, for example a boxed
            // -1, instead of wrapping them.
            ulongValue = Convert.ToUInt64(value);
        }

        public override uint ToUInt32()
        {
            return (uint)ulongValue;
        }

        public override object GetRaw()
        {
            return ulongValue;
        }

        public override ulong ToUInt64()
        {
            return ulongValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)ulongValue;
        }

        public override int ToInt32()
        {
            // Keeps only the low 32 bits, so 0x1_0000_0005 becomes 5.
            return (int)ulongValue;
        }

        public override long ToInt642()
        {
            // Reinterprets all 64 bits, so ulong.MaxValue becomes -1.
            return (long)ulongValue;
        }

        public override byte ToByte()
        {
            return (byte)ulongValue;
        }

        public override BindingEmitter.StackValue Copy()
        {
            return new BindingEmitter.ULongValue(ulongValue);
        }

        public override short ToInt16()
        {
            return (short)ulongValue;
        }

        public override BindingEmitter.AccessorBase ToTypedValue()
        {
            // Promotes to LongValue with the same bit pattern from ToInt642, so values above
            // long.MaxValue appear negative in signed arithmetic.
            return new BindingEmitter.LongValue(ToInt642());
        }
    }

    private sealed partial class ObjectValue : BindingEmitter.AccessorBase
    {
        /// <summary>
        /// Holds an arbitrary reference, boxed values included, typed as object so any value fits.
        /// </summary>
        private object content;
    }
}
