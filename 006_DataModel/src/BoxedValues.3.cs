using System;

public partial class BoxedValues
{
    private sealed partial class FloatValue : NumericValue
    {
        public FloatValue(float value)
        {
            this.singleValue = value;
        }

        public static StackValue CompareEqual(StackValue left, StackValue right, bool unsigned)
        {
            // When unsigned is set, each operand is first reinterpreted by ToUnsignedValue and
            // then read as float, so the flag can change what the comparison sees.
            float x = (unsigned ? left.ToUnsignedValue() : left).ToSingle();
            float y = (unsigned ? right.ToUnsignedValue() : right).ToSingle();
            // Returns 16 when equal, 8 when left is greater, and 64 otherwise; a NaN on either
            // side fails both tests and so gives 64.
            if (x == y)
            {
                return new Int32Value(16);
            }
            return new Int32Value(x > y ? 8 : 64);
        }

        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            float x = (unsigned ? left.ToUnsignedValue() : left).ToSingle();
            float y = (unsigned ? right.ToUnsignedValue() : right).ToSingle();
            // Float arithmetic does not throw: an overflowing result becomes infinity, and a NaN
            // operand gives NaN.
            return new FloatValue(x - y);
        }

        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            float x = (unsigned ? left.ToUnsignedValue() : left).ToSingle();
            float y = (unsigned ? right.ToUnsignedValue() : right).ToSingle();
            return new FloatValue(x + y);
        }

        /// <summary>
        /// Float to double widens exactly, so no precision is lost here.
        /// </summary>
        public override double ToDouble() => 
            this.singleValue;

        public override sbyte ToSByte() => 
            (sbyte) this.singleValue;

        /// <summary>
        /// Picks a 64-bit or 32-bit intermediate by pointer size; these unchecked casts do not
        /// throw on NaN or out-of-range values.
        /// </summary>
        public override IntPtr ToIntPtr() => 
            IntPtr.Size == 8 ? new IntPtr((long) this.singleValue) : new IntPtr((int) this.singleValue);

        public override StackValue CloneValue() => 
            new FloatValue(this.singleValue);

        public override short ToInt16() => 
            (short) this.singleValue;

        public override ulong ToUInt64() => 
            (ulong) this.singleValue;

        /// <summary>
        /// Goes through ushort first, so the char is built from the 16-bit truncation of the float.
        /// </summary>
        public override char ToChar() => 
            (char) (ushort) this.singleValue;

        /// <summary>
        /// Convert.ToBoolean gives false only for zero; NaN counts as true.
        /// </summary>
        public override bool ToBoolean() => 
            Convert.ToBoolean(this.singleValue);
    }

    private sealed class DoubleValue : NumericValue
    {
        private double value;

        public DoubleValue(double value)
        {
            this.value = value;
        }

        /// <summary>
        /// Every integer target uses a checked cast, so NaN, infinity or an out-of-range value
        /// throws OverflowException instead of wrapping; for example 300.0 to Byte throws, while
        /// 42.9 to Int32 truncates to 42.
        /// </summary>
        public override object ConvertTo(Type type, bool unsigned)
        {
            if (type == typeof(IntPtr))
            {
                return new IntPtr(checked((long) this.value));
            }
            if (type == typeof(UIntPtr))
            {
                return new UIntPtr(checked((ulong) this.value));
            }
            TypeCode typeCode = Type.GetTypeCode(type);
            if (typeCode == TypeCode.SByte)
            {
                // With unsigned set, the value is cast to uint inside the same checked context, so
                // a negative double throws before the narrowing to sbyte.
                return unsigned ? checked((sbyte) (uint) this.value) : checked((sbyte) this.value);
            }
            if (typeCode == TypeCode.Byte)
            {
                return checked((byte) this.value);
            }
            if (typeCode == TypeCode.Int16)
            {
                return unsigned ? checked((short) (uint) this.value) : checked((short) this.value);
            }
            if (typeCode == TypeCode.UInt16)
            {
                return checked((ushort) this.value);
            }
            if (typeCode == TypeCode.Int32)
            {
                return checked((int) this.value);
            }
            if (typeCode == TypeCode.UInt32)
            {
                return checked((uint) this.value);
            }
            if (typeCode == TypeCode.Int64)
            {
                return checked((long) this.value);
            }
            if (typeCode == TypeCode.UInt64)
            {
                return checked((ulong) this.value);
            }
            // Double is returned unchanged; any type not matched above, Single included, falls
            // through to the ArgumentException.
            if (typeCode == TypeCode.Double)
            {
                return this.value;
            }
            throw new ArgumentException();
        }

        public override byte ToByte() => 
            (byte) this.value;

        public override char ToChar() => 
            (char) this.value;

        public override bool ToBoolean() => 
            Convert.ToBoolean(this.value);

        public override double ToDouble() => 
            this.value;

        /// <summary>
        /// Rounds to the nearest float; magnitudes beyond float range become infinity.
        /// </summary>
        public override float ToSingle() => 
            (float) this.value;

        public override IntPtr ToIntPtr() => 
            IntPtr.Size == 8 ? ((IntPtr) ((long) this.value)) : new IntPtr((int) this.value);

        public override StackValue CloneValue() => 
            new DoubleValue(this.value);

        public override int ToInt322() => 
            (int) this.value;

        public override long ToInt642() => 
            (long) this.value;

        /// <summary>
        /// Uses a uint intermediate on 4-byte pointers and a ulong one otherwise.
        /// </summary>
        public override UIntPtr ToUIntPtr() => 
            (IntPtr.Size == 4) ? ((UIntPtr) ((uint) this.value)) : ((UIntPtr) ((ulong) this.value));

        public override sbyte ToSByte() => 
            (sbyte) this.value;

        public override short ToInt16() => 
            (short) this.value;

        public override uint ToUInt32() => 
            (uint) this.value;

        public override ulong ToUInt64() => 
            (ulong) this.value;

        public override void AssignObject(object value)
        {
            // Unboxing cast: value must be a boxed double, or InvalidCastException is thrown.
            this.value = (double) value;
        }

        public override object ToObject() => 
            this.value;

        public override ushort ToUInt16() => 
            (ushort) this.value;

        public static StackValue Divide(StackValue left, StackValue right, bool unsigned)
        {
            // Division by zero follows IEEE rules and yields infinity or NaN instead of throwing.
            double x = (unsigned ? left.ToUnsignedValue() : left).ToDouble();
            double y = (unsigned ? right.ToUnsignedValue() : right).ToDouble();
            return new DoubleValue(x / y);
        }

        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            double x = (unsigned ? left.ToUnsignedValue() : left).ToDouble();
            double y = (unsigned ? right.ToUnsignedValue() : right).ToDouble();
            return new DoubleValue(x * y);
        }

        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            double x = (unsigned ? left.ToUnsignedValue() : left).ToDouble();
            double y = (unsigned ? right.ToUnsignedValue() : right).ToDouble();
            return new DoubleValue(x - y);
        }

        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            double x = (unsigned ? left.ToUnsignedValue() : left).ToDouble();
            double y = (unsigned ? right.ToUnsignedValue() : right).ToDouble();
            return new DoubleValue(x + y);
        }

        /// <summary>
        /// Reads the operand as double whatever its box type, so a negated integer box comes back
        /// as a DoubleValue.
        /// </summary>
        public static StackValue Negate(StackValue c) => 
            new DoubleValue(-c.ToDouble());

        /// <summary>
        /// Same codes as FloatValue.CompareEqual, compared at double precision: 16 for equal, 8 for
        /// greater, and 64 for less or any NaN.
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right, bool unsigned)
        {
            double x = (unsigned ? left.ToUnsignedValue() : left).ToDouble();
            double y = (unsigned ? right.ToUnsignedValue() : right).ToDouble();
            if (x == y)
            {
                return new Int32Value(16);
            }
            return new Int32Value(x > y ? 8 : 64);
        }

        public override TypeCode GetTypeCode() => 
            TypeCode.Double;
    }

    private sealed partial class StringValue : NumericValue
    {
        private string text;

        public override string ToString() => 
            this.text;

        public override void AssignObject(object value)
        {
            // Non-null input is turned into text with Convert.ToString; null stays null instead of
            // becoming text.
            this.text = (value == null) ? null : Convert.ToString(value);
        }

        public override Type GetNativeType() => 
            typeof(string);

        public override object ToObject() => 
            this.text;

        /// <summary>
        /// Truth here means the text is non-null, not that it parses as true.
        /// </summary>
        public override bool ToBoolean() => 
            this.text != null;

        public override StackValue CloneValue() => 
            new StringValue(this.text);

        /// <summary>
        /// Reports Object even though GetNativeType gives string.
        /// </summary>
        public override TypeCode GetTypeCode() => 
            TypeCode.Object;
    }

    private sealed class Int16Value : StackValue
    {
        private short _value;

        public Int16Value(short value)
        {
            this._value = value;
        }

        /// <summary>
        /// Unchecked narrowing keeps the low 8 bits: -1 becomes 255, and 300 becomes 44.
        /// </summary>
        public override byte ToByte() => 
            (byte) this._value;

        public override int ToInt322() => 
            this._value;

        public override void AssignObject(object value)
        {
            // Convert.ToInt16 throws OverflowException for out-of-range input such as 40000.
            this._value = Convert.ToInt16(value);
        }

        public override object ToObject() => 
            this._value;

        public override StackValue CloneValue() => 
            new Int16Value(this._value);

        public override sbyte ToSByte() => 
            (sbyte) this._value;

        public override short ToInt16() => 
            this._value;

        public override ushort ToUInt16() => 
            (ushort) this._value;

        /// <summary>
        /// Sign-extends before the reinterpretation, so -1 becomes 4294967295.
        /// </summary>
        public override uint ToUInt32() => 
            (uint) this._value;

        /// <summary>
        /// Widens by sign extension, so -5 stays -5 as an Int32Value.
        /// </summary>
        public override NumericValue ToNumeric() => 
            new Int32Value(this.ToInt322());
    }

    private sealed class UInt16Value : StackValue
    {
        private ushort _value;

        public UInt16Value(ushort value)
        {
            this._value = value;
        }

        public override sbyte ToSByte() => 
            (sbyte) this._value;

        public override byte ToByte() => 
            (byte) this._value;

        /// <summary>
        /// Zero-extends, so 65535 stays 65535.
        /// </summary>
        public override int ToInt322() => 
            this._value;

        public override uint ToUInt32() => 
            this._value;

        /// <summary>
        /// Reinterprets the bits, so 65535 becomes -1.
        /// </summary>
        public override short ToInt16() => 
            (short) this._value;

        public override ushort ToUInt16() => 
            this._value;

        public override void AssignObject(object value)
        {
            // Convert.ToUInt16 throws OverflowException for negatives or values above 65535.
            this._value = Convert.ToUInt16(value);
        }

        public override Type GetNativeType() => 
            typeof(ushort);

        public override object ToObject() => 
            this._value;

        public override NumericValue ToNumeric() => 
            new Int32Value(this.ToInt322());

        public override StackValue CloneValue() => 
            new UInt16Value(this._value);
    }

    private sealed class BoolValue : StackValue
    {
        private bool flag;

        public BoolValue(bool value)
        {
            this.flag = value;
        }

        /// <summary>
        /// Boxes the flag as Int32Value 1 for true and 0 for false.
        /// </summary>
        public override NumericValue ToNumeric() => 
            new Int32Value(this.ToInt322());

        public override StackValue CloneValue() => 
            new BoolValue(this.flag);

        public override Type GetNativeType() => 
            typeof(bool);

        public override int ToInt322() => 
            Convert.ToInt32((bool) this.flag);

        public override object ToObject() => 
            this.flag;

        public override void AssignObject(object value)
        {
            this.flag = Convert.ToBoolean(value);
        }
    }

    private sealed class CharValue : StackValue
    {
        private char character;

        public CharValue(char value)
        {
            this.character = value;
        }

        public override byte ToByte() => 
            (byte) this.character;

        /// <summary>
        /// Yields the UTF-16 code unit, zero-extended.
        /// </summary>
        public override int ToInt322() => 
            this.character;

        public override uint ToUInt32() => 
            (uint) this.character;

        /// <summary>
        /// Keeps the low 8 bits of the code unit: 'é' (233) becomes -23.
        /// </summary>
        public override sbyte ToSByte() => 
            (sbyte) this.character;

        public override StackValue CloneValue() => 
            new CharValue(this.character);

        public override object ToObject() => 
            this.character;

        public override ushort ToUInt16() => 
            this.character;

        public override void AssignObject(object value)
        {
            this.character = Convert.ToChar(value);
        }

        public override NumericValue ToNumeric() => 
            new Int32Value(this.ToInt322());

        /// <summary>
        /// Code units above 0x7FFF come out negative.
        /// </summary>
        public override short ToInt16() => 
            (short) this.character;
    }

    private sealed partial class ByteValue : StackValue
    {
        private byte byteValue;

        /// <summary>
        /// Zero-extends, so 255 stays 255.
        /// </summary>
        public override uint ToUInt32() => 
            this.byteValue;

        public override byte ToByte() => 
            this.byteValue;

        public override StackValue CloneValue() => 
            new ByteValue(this.byteValue);
    }
}
