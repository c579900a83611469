/*
 * Wraps single primitive values (float, double, string, 16-bit integers, bool, char, byte and
 * sbyte) as stack values, each holding one field and converting it to other primitive types on
 * request through overridden To… methods, GetValue and SetValue. The float and double classes also
 * provide static arithmetic and compare helpers. Each helper takes two StackValue operands, passes
 * them through ToUnsigned when isUnsigned is set, converts both to the class's own floating type
 * and wraps the result in a new value object. The byte, sbyte, char, bool and 16-bit classes
 * expose AsArithmetic, which widens the held value into an Int32Value so arithmetic runs at 32
 * bits. Clone builds a new instance from the held field.
 */
using System;

public partial class ConvertibleValues
{
    /// <summary>
    /// 單精度浮點數值
    /// </summary>
    private sealed partial class SingleValue : ArithmeticValue
    {
        /// <summary>
        /// 比較兩個值：相等為 64，大於為 4，其餘為 2。
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
        {
            // Both operands are converted to float before comparing, so a double or wide integer
            // operand can lose precision and compare equal to a nearby value.
            float x = (isUnsigned ? left.ToUnsigned() : left).ToSingle();
            float y = (isUnsigned ? right.ToUnsigned() : right).ToSingle();
            int result;
            // If either side is NaN, both x == y and x > y are false, so the result falls through
            // to 2. For example, NaN compared with 1 gives 2, and so does 1 compared with NaN.
            if (x == y)
                result = 64;
            else if (x > y)
                result = 4;
            else
                result = 2;
            return new Int32Value(result);
        }

        /// <summary>
        /// Casts to integer types truncate toward zero, so 2.9f gives 2 and -2.9f gives -2. A value
        /// outside the target range has no reliable result unless a checked context makes the cast
        /// throw.
        /// </summary>
        public override long ToInt642()
        {
            return (long)floatValue;
        }

        public override ushort ToUInt16()
        {
            return (ushort)floatValue;
        }

        public override ulong ToUInt64()
        {
            return (ulong)floatValue;
        }

        public override StackValue Clone()
        {
            return new SingleValue(floatValue);
        }

        public override short ToInt16()
        {
            return (short)floatValue;
        }

        public override UIntPtr ToUIntPtr()
        {
            // IntPtr.Size is 4 in a 32-bit process. The uint path is needed there because the
            // UIntPtr(ulong) constructor throws OverflowException in a 32-bit process when the
            // value does not fit in 32 bits.
            if (IntPtr.Size == 4)
                return new UIntPtr((uint)floatValue);
            return new UIntPtr((ulong)floatValue);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Single;
        }

        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            // The checkOverflow flag is not read here. Float multiplication that exceeds the range
            // yields Infinity rather than an exception.
            float x = (isUnsigned ? left.ToUnsigned() : left).ToSingle();
            float y = (isUnsigned ? right.ToUnsigned() : right).ToSingle();
            return new SingleValue(x * y);
        }

        public override void SetValue(object value)
        {
            // Convert.ToSingle accepts any IConvertible, such as a boxed int or a numeric string,
            // and throws for null-incompatible or unparsable input rather than leaving floatValue
            // unchanged.
            floatValue = Convert.ToSingle(value);
        }

        public override float ToSingle()
        {
            return floatValue;
        }

        public override int ToInt322()
        {
            return (int)floatValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)floatValue;
        }

        public override byte ToByte()
        {
            return (byte)floatValue;
        }

        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
        {
            // Floating division never throws on zero: 1f / 0f gives Infinity, -1f / 0f gives
            // -Infinity and 0f / 0f gives NaN.
            float x = (isUnsigned ? left.ToUnsigned() : left).ToSingle();
            float y = (isUnsigned ? right.ToUnsigned() : right).ToSingle();
            return new SingleValue(x / y);
        }

        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            float x = (isUnsigned ? left.ToUnsigned() : left).ToSingle();
            float y = (isUnsigned ? right.ToUnsigned() : right).ToSingle();
            return new SingleValue(x + y);
        }

        public SingleValue(float value)
        {
            floatValue = value;
        }
    }

    /// <summary>
    /// 雙精度浮點數值
    /// </summary>
    private sealed class DoubleValue : ArithmeticValue
    {
        /// <summary>
        /// Holds the only state of the instance, so every conversion and Clone read this field.
        /// </summary>
        private double doubleValue;

        public override StackValue Clone()
        {
            return new DoubleValue(doubleValue);
        }

        public override UIntPtr ToUIntPtr()
        {
            // Chooses the 32-bit path in a 32-bit process, where new UIntPtr(ulong) would throw
            // for values above uint.MaxValue.
            if (IntPtr.Size == 4)
                return new UIntPtr((uint)doubleValue);
            return new UIntPtr((ulong)doubleValue);
        }

        public static StackValue Negate(StackValue value)
        {
            return new DoubleValue(-value.ToDouble());
        }

        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            double x = (isUnsigned ? left.ToUnsigned() : left).ToDouble();
            double y = (isUnsigned ? right.ToUnsigned() : right).ToDouble();
            return new DoubleValue(x - y);
        }

        public override int ToInt322()
        {
            return (int)doubleValue;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Double;
        }

        public override uint ToUInt32()
        {
            return (uint)doubleValue;
        }

        public override bool ToBoolean()
        {
            // Convert.ToBoolean(double) returns true for any nonzero value, including NaN and the
            // infinities, and false only for positive or negative zero.
            return Convert.ToBoolean(doubleValue);
        }

        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            double x = (isUnsigned ? left.ToUnsigned() : left).ToDouble();
            double y = (isUnsigned ? right.ToUnsigned() : right).ToDouble();
            return new DoubleValue(x + y);
        }

        public override IntPtr ToIntPtr()
        {
            // Mirrors ToUIntPtr, because the IntPtr(long) constructor throws in a 32-bit process
            // when the value does not fit in an int.
            if (IntPtr.Size == 4)
                return new IntPtr((int)doubleValue);
            return new IntPtr((long)doubleValue);
        }

        public override sbyte ToSByte()
        {
            return (sbyte)doubleValue;
        }

        public override char ToChar()
        {
            // Truncates to a 16-bit unsigned code unit first, so 65.9 becomes 65 and then the
            // character 'A'.
            return (char)(ushort)doubleValue;
        }

        public override double ToDouble()
        {
            return doubleValue;
        }

        public override void SetValue(object value)
        {
            // This is an unboxing cast, not a conversion. It succeeds only when value is a boxed
            // double, so a boxed int or float throws InvalidCastException, unlike the
            // Convert-based setters of the other classes.
            doubleValue = (double)value;
        }

        /// <summary>
        /// 比較兩個值：相等為 64，大於為 4，其餘為 2。
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
        {
            // Comparison is done in double precision after the optional ToUnsigned step. NaN on
            // either side yields 2, as in the float version.
            double x = (isUnsigned ? left.ToUnsigned() : left).ToDouble();
            double y = (isUnsigned ? right.ToUnsigned() : right).ToDouble();
            int result;
            if (x == y)
                result = 64;
            else if (x > y)
                result = 4;
            else
                result = 2;
            return new Int32Value(result);
        }

        public override byte ToByte()
        {
            return (byte)doubleValue;
        }

        public override long ToInt642()
        {
            return (long)doubleValue;
        }

        public override ulong ToUInt64()
        {
            return (ulong)doubleValue;
        }

        public override float ToSingle()
        {
            // Narrowing to float rounds to the nearest representable value. Magnitudes beyond
            // float's range become Infinity.
            return (float)doubleValue;
        }

        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            double x = (isUnsigned ? left.ToUnsigned() : left).ToDouble();
            double y = (isUnsigned ? right.ToUnsigned() : right).ToDouble();
            return new DoubleValue(x * y);
        }

        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
        {
            double x = (isUnsigned ? left.ToUnsigned() : left).ToDouble();
            double y = (isUnsigned ? right.ToUnsigned() : right).ToDouble();
            // Division by zero follows IEEE rules and produces Infinity or NaN instead of
            // throwing.
            return new DoubleValue(x / y);
        }

        public override ushort ToUInt16()
        {
            return (ushort)doubleValue;
        }

        public override short ToInt16()
        {
            return (short)doubleValue;
        }

        public override object GetValue()
        {
            return doubleValue;
        }

        public DoubleValue(double value)
        {
            doubleValue = value;
        }
    }

    /// <summary>
    /// 字串值
    /// </summary>
    private sealed class StringValue : ArithmeticValue
    {
        /// <summary>
        /// May be null. A null text makes ToBoolean false, and ToString and GetValue return null.
        /// </summary>
        private string text;

        public override TypeCode GetTypeCode()
        {
            // Reports Object rather than String for this text wrapper.
            return TypeCode.Object;
        }

        public override void SetValue(object value)
        {
            // A null input is kept as null instead of being passed to Convert.ToString, so a null
            // text stays distinguishable from converted input.
            text = value == null ? null : Convert.ToString(value);
        }

        public override string ToString()
        {
            return text;
        }

        public override StackValue Clone()
        {
            return new StringValue(text);
        }

        public override bool ToBoolean()
        {
            // Truth depends only on whether text is null, not on its content.
            return text != null;
        }

        public override object GetValue()
        {
            return text;
        }

        public StringValue(string value)
        {
            text = value;
        }
    }

    /// <summary>
    /// 16 位元有號整數值
    /// </summary>
    private sealed class Int16Value : StackValue
    {
        /// <summary>
        /// Every conversion below reads this field. Narrowing conversions reinterpret the low bits
        /// rather than range-check them.
        /// </summary>
        private short shortValue;

        public override int ToInt322()
        {
            return shortValue;
        }

        public override void SetValue(object value)
        {
            // Convert.ToInt16 throws OverflowException for out-of-range input such as 40000. It
            // rounds fractional input to the nearest even integer, so 2.5 gives 2 and 3.5 gives 4,
            // unlike the truncating casts elsewhere.
            shortValue = Convert.ToInt16(value);
        }

        public override uint ToUInt32()
        {
            // A negative value is sign-extended and then reinterpreted, so -1 becomes 4294967295.
            return (uint)shortValue;
        }

        public override object GetValue()
        {
            return shortValue;
        }

        public override ushort ToUInt16()
        {
            // Reinterprets the bits, so -1 becomes 65535.
            return (ushort)shortValue;
        }

        public override sbyte ToSByte()
        {
            // Keeps only the low 8 bits, so 200 gives -56 and 300 gives 44.
            return (sbyte)shortValue;
        }

        public override byte ToByte()
        {
            return (byte)shortValue;
        }

        public override StackValue Clone()
        {
            return new Int16Value(shortValue);
        }

        public override ArithmeticValue AsArithmetic()
        {
            // Widening to 32 bits keeps the sign, so -5 stays -5 in the returned Int32Value.
            return new Int32Value(ToInt322());
        }

        public override short ToInt16()
        {
            return shortValue;
        }

        public Int16Value(short value)
        {
            shortValue = value;
        }
    }

    /// <summary>
    /// 16 位元無號整數值
    /// </summary>
    private sealed class UInt16Value : StackValue
    {
        private ushort ushortValue;

        public override Type GetSystemType()
        {
            return typeof(ushort);
        }

        public override uint ToUInt32()
        {
            return ushortValue;
        }

        public override short ToInt16()
        {
            // Reinterprets the bits, so 65535 becomes -1 and 32768 becomes -32768.
            return (short)ushortValue;
        }

        public override byte ToByte()
        {
            // Keeps the low 8 bits, so 300 becomes 44.
            return (byte)ushortValue;
        }

        public override StackValue Clone()
        {
            return new UInt16Value(ushortValue);
        }

        public override object GetValue()
        {
            return ushortValue;
        }

        public override int ToInt322()
        {
            return ushortValue;
        }

        public override void SetValue(object value)
        {
            // Convert.ToUInt16 throws OverflowException for negative or too-large input, so -1 is
            // rejected here even though ToInt16 can produce it.
            ushortValue = Convert.ToUInt16(value);
        }

        public override ushort ToUInt16()
        {
            return ushortValue;
        }

        public override sbyte ToSByte()
        {
            // Keeps the low 8 bits as signed, so 200 becomes -56.
            return (sbyte)ushortValue;
        }

        public override ArithmeticValue AsArithmetic()
        {
            // Zero-extends the unsigned value, so 65535 becomes 65535 rather than -1.
            return new Int32Value(ToInt322());
        }

        public UInt16Value(ushort value)
        {
            ushortValue = value;
        }
    }

    /// <summary>
    /// 布林值
    /// </summary>
    private sealed partial class BoolValue : StackValue
    {
        private bool boolValue;

        public override int ToInt322()
        {
            // Maps true to 1 and false to 0. AsArithmetic relies on this to give bools an integer
            // value.
            return boolValue ? 1 : 0;
        }

        public override StackValue Clone()
        {
            return new BoolValue(boolValue);
        }

        public override object GetValue()
        {
            return boolValue;
        }

        public override Type GetSystemType()
        {
            return typeof(bool);
        }

        public override ArithmeticValue AsArithmetic()
        {
            return new Int32Value(ToInt322());
        }

        public override void SetValue(object value)
        {
            // Convert.ToBoolean treats nonzero numbers as true and parses the strings "True" and
            // "False" case-insensitively. Other strings throw FormatException.
            boolValue = Convert.ToBoolean(value);
        }
    }

    /// <summary>
    /// 字元值
    /// </summary>
    private sealed class CharValue : StackValue
    {
        private char charValue;

        public override StackValue Clone()
        {
            return new CharValue(charValue);
        }

        public override byte ToByte()
        {
            return (byte)charValue;
        }

        public override sbyte ToSByte()
        {
            // Keeps the low 8 bits as signed, so the code unit 233 becomes -23.
            return (sbyte)charValue;
        }

        public override short ToInt16()
        {
            // Reinterprets the 16 bits, so code unit 0xFFFF becomes -1.
            return (short)charValue;
        }

        public override ushort ToUInt16()
        {
            return charValue;
        }

        public override uint ToUInt32()
        {
            return charValue;
        }

        public override Type GetSystemType()
        {
            return typeof(char);
        }

        public override ArithmeticValue AsArithmetic()
        {
            // Uses the code unit's numeric value, so 'A' becomes 65.
            return new Int32Value(ToInt322());
        }

        public override int ToInt322()
        {
            return charValue;
        }

        public override void SetValue(object value)
        {
            // Convert.ToChar needs a string of exactly one character, or a number in the 0 to
            // 65535 range. Other strings throw FormatException, and out-of-range numbers throw
            // OverflowException.
            charValue = Convert.ToChar(value);
        }

        public override object GetValue()
        {
            return charValue;
        }

        public CharValue(char value)
        {
            charValue = value;
        }
    }

    /// <summary>
    /// 位元組值
    /// </summary>
    private sealed partial class ByteValue : StackValue
    {
        private byte byteValue;

        public override uint ToUInt32()
        {
            return byteValue;
        }

        /// <summary>
        /// Widening from byte is lossless, so 255 stays 255 in every wider target below.
        /// </summary>
        public override int ToInt322()
        {
            return byteValue;
        }

        public override short ToInt16()
        {
            return byteValue;
        }

        public override ArithmeticValue AsArithmetic()
        {
            return new Int32Value(ToInt322());
        }

        public override StackValue Clone()
        {
            return new ByteValue(byteValue);
        }

        public override void SetValue(object value)
        {
            // Convert.ToByte throws OverflowException outside 0 to 255, so 256 and -1 are
            // rejected.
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

        public override object GetValue()
        {
            return byteValue;
        }

        public override sbyte ToSByte()
        {
            // Reinterprets the bits, so 255 becomes -1 and 128 becomes -128.
            return (sbyte)byteValue;
        }
    }

    /// <summary>
    /// 有號位元組值
    /// </summary>
    private sealed class SByteValue : StackValue
    {
        private sbyte sbyteValue;

        public override void SetValue(object value)
        {
            // Convert.ToSByte accepts only -128 to 127 and throws OverflowException otherwise.
            sbyteValue = Convert.ToSByte(value);
        }

        public override object GetValue()
        {
            return sbyteValue;
        }

        public override sbyte ToSByte()
        {
            return sbyteValue;
        }

        public override byte ToByte()
        {
            // Reinterprets the bits, so -1 becomes 255.
            return (byte)sbyteValue;
        }

        public override uint ToUInt32()
        {
            // Sign-extends before reinterpreting, so -1 becomes 4294967295.
            return (uint)sbyteValue;
        }

        public override short ToInt16()
        {
            return sbyteValue;
        }

        public override int ToInt322()
        {
            return sbyteValue;
        }

        public override ushort ToUInt16()
        {
            // Sign-extends to 16 bits, so -1 becomes 65535.
            return (ushort)sbyteValue;
        }

        public override ArithmeticValue AsArithmetic()
        {
            // Keeps the sign when widening, so -128 stays -128.
            return new Int32Value(ToInt322());
        }

        public override Type GetSystemType()
        {
            return typeof(sbyte);
        }

        public override StackValue Clone()
        {
            return new SByteValue(sbyteValue);
        }

        public SByteValue(sbyte value)
        {
            sbyteValue = value;
        }
    }
}
