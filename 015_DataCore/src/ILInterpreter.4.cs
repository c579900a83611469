/*
 * Wraps typed values for an interpreter's evaluation stack. Each wrapper class stores its value in
 * a private field and converts it to other widths with plain unchecked C# casts, so callers can
 * read any value as int, byte, ushort and so on. GetValue boxes the stored value. SetValue
 * replaces it through a System.Convert call or a cast. Clone builds a new wrapper around the same
 * stored value, so later SetValue calls on either copy do not affect the other. The float and
 * double classes also carry static arithmetic and comparison helpers that read both operands,
 * optionally calling Unwrap first, and return a new wrapper instead of changing either operand.
 */
using System;
using System.Threading.Tasks;

public partial class ILInterpreter
{
    /// <summary>
    /// Holds a string reference, which may be null. GetTypeCode reports Object rather than String,
    /// so code that switches on the type code treats it with the other reference values.
    /// </summary>
    private sealed class StringValue : EmptyValueReader
    {
        private string stringValue;

        public StringValue(string value)
        {
            this.stringValue = value;
        }

        public override string ToString()
        {
            return this.stringValue;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }
        public override object GetValue()
        {
            return this.stringValue;
        }

        /// <summary>
        /// Null is kept as null instead of going through Convert.ToString. Any other object is
        /// stored as the text Convert.ToString gives for it.
        /// </summary>
        public override void SetValue(object value)
        {
            this.stringValue = ((value == null) ? null : Convert.ToString(value));
        }

        /// <summary>
        /// A string reads as true whenever the reference is non-null, whatever its text.
        /// </summary>
        public override bool ReadBoolean()
        {
            return this.stringValue != null;
        }

        public override StackValue Clone()
        {
            return new StringValue(this.stringValue);
        }

        public override Type GetTargetType()
        {
            return typeof(string);
        }
    }

    /// <summary>
    /// Stores a 16-bit signed value. The narrowing and unsigned readers reinterpret its bits
    /// instead of checking the range. For example, -1 reads as 65535 from AsUInt16, 4294967295 from
    /// AsUInt32 (sign-extended first) and 255 from AsByte.
    /// </summary>
    private sealed class Int16Value : StackValue
    {
        private short int16Value;

        public Int16Value(short value)
        {
            this.int16Value = value;
        }

        public override void SetValue(object value)
        {
            this.int16Value = Convert.ToInt16(value);
        }
        public override object GetValue()
        {
            return this.int16Value;
        }
        public override StackValue Clone()
        {
            return new Int16Value(this.int16Value);
        }
        public override int ReadInt32()
        {
            return this.int16Value;
        }
        public override short AsInt16()
        {
            return this.int16Value;
        }
        public override ushort AsUInt16()
        {
            return (ushort)this.int16Value;
        }
        public override uint AsUInt32()
        {
            return (uint)this.int16Value;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)this.int16Value;
        }
        public override byte AsByte()
        {
            return (byte)this.int16Value;
        }
        /// <summary>
        /// Widens to a new Int32Value through ReadInt32, so the sign is kept: -5 becomes the Int32
        /// -5.
        /// </summary>
        public override EmptyValueReader AsReference()
        {
            return new Int32Value(this.ReadInt32());
        }
    }

    private sealed partial class UInt16Value : StackValue
    {
        private ushort uint16Value;

        public override void SetValue(object value)
        {
            this.uint16Value = Convert.ToUInt16(value);
        }
        public override object GetValue()
        {
            return this.uint16Value;
        }
        public override StackValue Clone()
        {
            return new UInt16Value(this.uint16Value);
        }
        public override int ReadInt32()
        {
            return this.uint16Value;
        }
        public override short AsInt16()
        {
            return (short)this.uint16Value;
        }
        public override ushort AsUInt16()
        {
            return this.uint16Value;
        }
        public override uint AsUInt32()
        {
            return this.uint16Value;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)this.uint16Value;
        }
        public override byte AsByte()
        {
            return (byte)this.uint16Value;
        }
        public override EmptyValueReader AsReference()
        {
            return new Int32Value(this.ReadInt32());
        }
    }

    private sealed partial class BoolValue : StackValue
    {
        private bool boolValue;

        public override StackValue Clone()
        {
            return new BoolValue(this.boolValue);
        }
        public override void SetValue(object value)
        {
            this.boolValue = Convert.ToBoolean(value);
        }
        public override EmptyValueReader AsReference()
        {
            return new Int32Value(this.ReadInt32());
        }

        public override int ReadInt32()
        {
            if (this.boolValue)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        public override object GetValue()
        {
            return this.boolValue;
        }
    }

    /// <summary>
    /// Stores a UTF-16 code unit. The integer readers return its numeric code: 'A' reads as 65.
    /// AsByte and AsSByte keep only the low 8 bits, so U+0141 reads as byte 0x41.
    /// </summary>
    private sealed class CharValue : StackValue
    {
        private char charValue;

        public CharValue(char value)
        {
            this.charValue = value;
        }

        public override StackValue Clone()
        {
            return new CharValue(this.charValue);
        }
        public override int ReadInt32()
        {
            return this.charValue;
        }
        public override short AsInt16()
        {
            return (short)this.charValue;
        }
        public override uint AsUInt32()
        {
            return this.charValue;
        }
        public override ushort AsUInt16()
        {
            return this.charValue;
        }
        public override byte AsByte()
        {
            return (byte)this.charValue;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)this.charValue;
        }
        public override object GetValue()
        {
            return this.charValue;
        }
        public override void SetValue(object value)
        {
            this.charValue = Convert.ToChar(value);
        }
        public override Type GetTargetType()
        {
            return typeof(char);
        }
        public override EmptyValueReader AsReference()
        {
            return new Int32Value(this.ReadInt32());
        }
    }

    /// <summary>
    /// Stores an unsigned byte. Every widening reader zero-extends it. AsSByte reinterprets the
    /// bits, so 200 reads as -56.
    /// </summary>
    private sealed class ByteValue : StackValue
    {
        private byte byteValue;

        public ByteValue(byte value)
        {
            this.byteValue = value;
        }

        public override StackValue Clone()
        {
            return new ByteValue(this.byteValue);
        }
        public override int ReadInt32()
        {
            return this.byteValue;
        }
        public override short AsInt16()
        {
            return this.byteValue;
        }
        public override ushort AsUInt16()
        {
            return this.byteValue;
        }
        public override uint AsUInt32()
        {
            return this.byteValue;
        }
        public override byte AsByte()
        {
            return this.byteValue;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)this.byteValue;
        }
        public override object GetValue()
        {
            return this.byteValue;
        }
        public override void SetValue(object value)
        {
            this.byteValue = Convert.ToByte(value);
        }
        public override Type GetTargetType()
        {
            return typeof(byte);
        }
        public override EmptyValueReader AsReference()
        {
            return new Int32Value(this.ReadInt32());
        }
    }

    private sealed partial class SByteValue : StackValue
    {
        private sbyte sbyteValue;

        public override StackValue Clone()
        {
            return new SByteValue(this.sbyteValue);
        }
        public override int ReadInt32()
        {
            return this.sbyteValue;
        }
        public override short AsInt16()
        {
            return this.sbyteValue;
        }
        public override ushort AsUInt16()
        {
            return (ushort)this.sbyteValue;
        }
        public override uint AsUInt32()
        {
            return (uint)this.sbyteValue;
        }

        public override byte AsByte()
        {
            return (byte)this.sbyteValue;
        }
        public override sbyte AsSByte()
        {
            return this.sbyteValue;
        }
        public override object GetValue()
        {
            return this.sbyteValue;
        }
        public override void SetValue(object value)
        {
            this.sbyteValue = Convert.ToSByte(value);
        }
        public override Type GetTargetType()
        {
            return typeof(sbyte);
        }
        public override EmptyValueReader AsReference()
        {
            return new Int32Value(this.ReadInt32());
        }
    }

    private sealed partial class UInt32Value : StackValue
    {
        private uint uint32Value;

        public override StackValue Clone()
        {
            return new UInt32Value(this.uint32Value);
        }
        public override int ReadInt32()
        {
            return (int)this.uint32Value;
        }
        public override ushort AsUInt16()
        {
            return (ushort)this.uint32Value;
        }
        public override short AsInt16()
        {
            return (short)this.uint32Value;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)this.uint32Value;
        }
        public override byte AsByte()
        {
            return (byte)this.uint32Value;
        }
        public override uint AsUInt32()
        {
            return this.uint32Value;
        }
        public override object GetValue()
        {
            return this.uint32Value;
        }

        public override void SetValue(object value)
        {
            this.uint32Value = Convert.ToUInt32(value);
        }
        /// <summary>
        /// The Int32Value built here carries the reinterpreted bits, so values above int.MaxValue
        /// become negative.
        /// </summary>
        public override EmptyValueReader AsReference()
        {
            return new Int32Value(this.ReadInt32());
        }
    }

    /// <summary>
    /// Stores a 64-bit unsigned value. The 32-bit and narrower readers keep only the low bits:
    /// 0x1_0000_0005 reads as 5 from ReadInt32. AsInt64 reinterprets all 64 bits, so ulong.MaxValue
    /// reads as -1.
    /// </summary>
    private sealed class UInt64Value : StackValue
    {
        private ulong uint64Value;

        public UInt64Value(ulong value)
        {
            this.uint64Value = value;
        }

        public override StackValue Clone()
        {
            return new UInt64Value(this.uint64Value);
        }
        public override int ReadInt32()
        {
            return (int)this.uint64Value;
        }
        public override ushort AsUInt16()
        {
            return (ushort)this.uint64Value;
        }
        public override short AsInt16()
        {
            return (short)this.uint64Value;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)this.uint64Value;
        }
        public override byte AsByte()
        {
            return (byte)this.uint64Value;
        }
        public override uint AsUInt32()
        {
            return (uint)this.uint64Value;
        }
        public override long AsInt64()
        {
            return (long)this.uint64Value;
        }
        public override ulong AsUInt64()
        {
            return this.uint64Value;
        }
        public override object GetValue()
        {
            return this.uint64Value;
        }
        public override void SetValue(object value)
        {
            this.uint64Value = Convert.ToUInt64(value);
        }
        public override Type GetTargetType()
        {
            return typeof(ulong);
        }
        /// <summary>
        /// Widens to an Int64Value instead of an Int32Value, which keeps the upper 32 bits that
        /// ReadInt32 would drop.
        /// </summary>
        public override EmptyValueReader AsReference()
        {
            return new Int64Value(this.AsInt64());
        }
    }

    private sealed partial class FloatValue : EmptyValueReader
    {
        /// <summary>
        /// Divides with float arithmetic. When unwrap is true, each operand is passed through
        /// Unwrap before ReadSingle. Dividing by zero gives an infinity or NaN instead of throwing:
        /// 1f / 0f gives positive infinity.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool unwrap)
        {
            float math;
            if (unwrap)
            {
                math = left.Unwrap().ReadSingle();
            }
            else
            {
                math = left.ReadSingle();
            }
            float math2;
            if (unwrap)
            {
                math2 = right.Unwrap().ReadSingle();
            }
            else
            {
                math2 = right.ReadSingle();
            }
            return new FloatValue(math / math2);
        }

        /// <summary>
        /// Reads the operand as a float without unwrapping it and returns a new FloatValue, leaving
        /// the operand unchanged.
        /// </summary>
        public static StackValue Negate(StackValue value)
        {
            return new FloatValue(-value.ReadSingle());
        }
        public override long AsInt64()
        {
            return (long)this.floatValue;
        }
        public override float ReadSingle()
        {
            return this.floatValue;
        }
        /// <summary>
        /// Truncates toward zero through ushort before forming the char, so 65.7f becomes 65, which
        /// is 'A'.
        /// </summary>
        public override char AsChar()
        {
            return (char)(ushort)this.floatValue;
        }
    }

    private sealed partial class DoubleValue : EmptyValueReader
    {
        private double doubleValue;

        /// <summary>
        /// Encodes the result as a flag in an Int32Value: 4 when equal, 1 when left is greater, and
        /// 64 otherwise. Any NaN operand fails both the == and &gt; tests, so comparing NaN with
        /// 1.0 yields 64, the same as left being smaller.
        /// </summary>
        public static StackValue CompareDoubles(StackValue left, StackValue right, bool unwrap)
        {
            double leftValue = (unwrap ? left.Unwrap() : left).ReadDouble();
            double rightValue = (unwrap ? right.Unwrap() : right).ReadDouble();
            int result;
            if (leftValue == rightValue)
            {
                result = 4;
            }
            else if (leftValue > rightValue)
            {
                result = 1;
            }
            else
            {
                result = 64;
            }
            return new Int32Value(result);
        }

        /// <summary>
        /// Reads both operands as doubles, unwrapping first when asked, and returns their product
        /// as a new DoubleValue. An overflowing product becomes an infinity.
        /// </summary>
        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool unwrap)
        {
            double leftValue;
            if (unwrap)
            {
                leftValue = left.Unwrap().ReadDouble();
            }
            else
            {
                leftValue = left.ReadDouble();
            }
            double rightValue;
            if (unwrap)
            {
                rightValue = right.Unwrap().ReadDouble();
            }
            else
            {
                rightValue = right.ReadDouble();
            }
            return new DoubleValue(leftValue * rightValue);
        }

        /// <summary>
        /// Follows the same operand reading as Multiply and returns left minus right. Operand order
        /// matters: 5.0 and 2.0 give 3.0.
        /// </summary>
        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool unwrap)
        {
            double leftValue;
            if (unwrap)
            {
                leftValue = left.Unwrap().ReadDouble();
            }
            else
            {
                leftValue = left.ReadDouble();
            }
            double rightValue;
            if (unwrap)
            {
                rightValue = right.Unwrap().ReadDouble();
            }
            else
            {
                rightValue = right.ReadDouble();
            }
            return new DoubleValue(leftValue - rightValue);
        }

        /// <summary>
        /// Reads both operands the same way and returns their sum as a new DoubleValue.
        /// </summary>
        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool unwrap)
        {
            double leftValue;
            if (unwrap)
            {
                leftValue = left.Unwrap().ReadDouble();
            }
            else
            {
                leftValue = left.ReadDouble();
            }
            double rightValue;
            if (unwrap)
            {
                rightValue = right.Unwrap().ReadDouble();
            }
            else
            {
                rightValue = right.ReadDouble();
            }
            return new DoubleValue(leftValue + rightValue);
        }

        /// <summary>
        /// Uses double division, so a zero divisor gives an infinity, or NaN for 0.0 / 0.0, instead
        /// of an exception.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool unwrap)
        {
            double leftValue;
            if (unwrap)
            {
                leftValue = left.Unwrap().ReadDouble();
            }
            else
            {
                leftValue = left.ReadDouble();
            }
            double rightValue;
            if (unwrap)
            {
                rightValue = right.Unwrap().ReadDouble();
            }
            else
            {
                rightValue = right.ReadDouble();
            }
            return new DoubleValue(leftValue / rightValue);
        }

        /// <summary>
        /// Like the float version, reads the operand without Unwrap and returns a new negated
        /// wrapper.
        /// </summary>
        public static StackValue Negate(StackValue value)
        {
            return new DoubleValue(-value.ReadDouble());
        }

        public override StackValue Clone()
        {
            return new DoubleValue(this.doubleValue);
        }
        /// <summary>
        /// The integer readers truncate toward zero, so 3.9 reads as 3 and -3.9 reads as -3.
        /// </summary>
        public override int ReadInt32()
        {
            return (int)this.doubleValue;
        }
        public override short AsInt16()
        {
            return (short)this.doubleValue;
        }
        public override ushort AsUInt16()
        {
            return (ushort)this.doubleValue;
        }
        public override uint AsUInt32()
        {
            return (uint)this.doubleValue;
        }
        public override long AsInt64()
        {
            return (long)this.doubleValue;
        }
        public override ulong AsUInt64()
        {
            return (ulong)this.doubleValue;
        }
        public override float ReadSingle()
        {
            return (float)this.doubleValue;
        }
        public override char AsChar()
        {
            return (char)(ushort)this.doubleValue;
        }
        public override byte AsByte()
        {
            return (byte)this.doubleValue;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)this.doubleValue;
        }
        public override double ReadDouble()
        {
            return this.doubleValue;
        }
        /// <summary>
        /// A 4-byte IntPtr means a 32-bit process. There the double is first cut to an int so that
        /// the pointer gets a 32-bit value. Otherwise it is truncated straight to long: 3.9 gives a
        /// pointer value of 3 in both cases.
        /// </summary>
        public override IntPtr AsIntPtr()
        {
            if (IntPtr.Size != 4)
            {
                return new IntPtr((long)this.doubleValue);
            }
            int value = (int)this.doubleValue;
            return new IntPtr((long)value);
        }

        /// <summary>
        /// Mirrors AsIntPtr with unsigned types, truncating through uint in a 32-bit process and
        /// through ulong otherwise.
        /// </summary>
        public override UIntPtr ReadNativeUInt()
        {
            if (IntPtr.Size != 4)
            {
                return new UIntPtr((ulong)this.doubleValue);
            }
            uint value = (uint)this.doubleValue;
            return new UIntPtr((ulong)value);
        }
        public override object GetValue()
        {
            return this.doubleValue;
        }
        /// <summary>
        /// Convert.ToBoolean gives false only for zero. Any other value, NaN included, reads as
        /// true.
        /// </summary>
        public override bool ReadBoolean()
        {
            return Convert.ToBoolean(this.doubleValue);
        }
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Double;
        }
        /// <summary>
        /// This is an unboxing cast, so the object must be a boxed double. A boxed int throws
        /// InvalidCastException, and null throws NullReferenceException, unlike the Convert-based
        /// setters in the other classes.
        /// </summary>
        public override void SetValue(object value)
        {
            this.doubleValue = (double)value;
        }
        public override Type GetTargetType()
        {
            return typeof(double);
        }
    }

    /// <summary>
    /// Holds an arbitrary object reference. ReadBoolean is true for any non-null object, and Clone
    /// builds a new wrapper that points at the same object rather than at a copy.
    /// </summary>
    private sealed class BoxedValue : EmptyValueReader
    {
        private object objectValue;

        public BoxedValue(object value)
        {
            this.objectValue = value;
        }

        /// <summary>
        /// Compares the two boxed results with object ==, which compares references. The same
        /// reference, or null on both sides, gives 4. Otherwise a non-null right side gives 64, and
        /// a null right side gives 1.
        /// </summary>
        public static StackValue CompareObjects(StackValue left, StackValue right)
        {
            object leftValue = left.GetValue();
            object rightValue = right.GetValue();
            int result;
            if (leftValue == rightValue)
            {
                result = 4;
            }
            else if (rightValue != null)
            {
                result = 64;
            }
            else
            {
                result = 1;
            }
            return new Int32Value(result);
        }

        public override Type GetTargetType()
        {
            return typeof(object);
        }
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }
        public override object GetValue()
        {
            return this.objectValue;
        }
        public override StackValue Clone()
        {
            return new BoxedValue(this.objectValue);
        }
        public override void SetValue(object value)
        {
            this.objectValue = value;
        }
        public override bool ReadBoolean()
        {
            return this.objectValue != null;
        }
    }

    private sealed partial class ComparisonValue : EmptyValueReader
    {
        private Type valueType;

        private StackValue inner;

        private object boxed;

        public override UIntPtr ReadNativeUInt()
        {
            return this.inner.ReadNativeUInt();
        }
        public override int ReadInt32()
        {
            return this.inner.ReadInt32();
        }
    }
}
