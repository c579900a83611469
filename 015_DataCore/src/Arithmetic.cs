/*
 * Wraps single primitive, string or object values so that arithmetic code can read any of them as
 * another numeric type. Each wrapper stores one field. The As* overrides narrow or reinterpret
 * that field with C# explicit casts, and SetValue replaces it, usually through Convert. Resolve
 * returns a fresh wrapper holding the same value, and AsEmpty widens a small integer wrapper into
 * an IntValue, or a LongValue for ULongValue. The static Add, Subtract, Multiply, Divide and
 * CompareTo methods can unbox both Operands first. They read both sides through AsSingle or
 * AsDouble, compute in floating point and wrap the result in a new value object.
 */
using System;

/// <summary>
/// 以值为单位的运算
/// </summary>
public partial class Arithmetic
{
    /// <summary>
    /// Single
    /// </summary>
    private sealed partial class SingleValue : Anchor
    {
        /// <summary>
        /// Both sides are read as float, each unboxed first when unbox is set. A zero divisor
        /// follows IEEE rules and yields infinity or NaN instead of throwing, so 1f/0f gives
        /// positive infinity and 0f/0f gives NaN.
        /// </summary>
        public static Operand Divide(Operand left, Operand right, bool unbox)
        {
            Operand l = unbox ? left.Unbox() : left;
            float dividend = l.AsSingle();
            Operand r = unbox ? right.Unbox() : right;
            float divisor = r.AsSingle();
            return new SingleValue(dividend / divisor);
        }

        /// <summary>
        /// Float-to-integer casts truncate toward zero, so 3.9f gives 3. The language leaves the
        /// result for NaN or out-of-range values unspecified in the default unchecked context.
        /// </summary>
        public override ushort AsUInt16()
        {
            return (ushort)floatValue;
        }

        public override byte AsByte()
        {
            return (byte)floatValue;
        }

        public override ulong AsUInt64()
        {
            return (ulong)floatValue;
        }
    }

    /// <summary>
    /// Double
    /// </summary>
    private sealed class DoubleValue : Anchor
    {
        /// <summary>
        /// Holds the wrapped number; every As* conversion and every AsDouble read by the static
        /// operators goes through it.
        /// </summary>
        private double doubleValue;

        /// <summary>
        /// Narrowing rounds to the nearest float, and magnitudes beyond the float range become
        /// infinity.
        /// </summary>
        public override float AsSingle()
        {
            return (float)doubleValue;
        }

        /// <summary>
        /// Both sides go through AsDouble, so an integer operand is widened to double before
        /// adding. Overflow produces infinity rather than an exception, e.g. double.MaxValue +
        /// double.MaxValue.
        /// </summary>
        public static Operand Add(Operand left, Operand right, bool checkOverflow, bool unbox)
        {
            Operand l = unbox ? left.Unbox() : left;
            double a = l.AsDouble();
            Operand r = unbox ? right.Unbox() : right;
            double b = r.AsDouble();
            return new DoubleValue(a + b);
        }

        public override int AsInt32()
        {
            return (int)doubleValue;
        }

        /// <summary>
        /// Same shape as the float division. A zero divisor gives infinity or NaN, e.g. -1.0/0.0 is
        /// negative infinity and 0.0/0.0 is NaN, with no exception.
        /// </summary>
        public static Operand Divide(Operand left, Operand right, bool unbox)
        {
            Operand l = unbox ? left.Unbox() : left;
            double dividend = l.AsDouble();
            Operand r = unbox ? right.Unbox() : right;
            double divisor = r.AsDouble();
            return new DoubleValue(dividend / divisor);
        }

        /// <summary>
        /// Returns a new wrapper with the same number, so a later SetValue on either one leaves the
        /// other unchanged.
        /// </summary>
        public override Operand Resolve()
        {
            return new DoubleValue(doubleValue);
        }

        /// <summary>
        /// Unlike the binary operators, this one takes no unbox flag and reads the operand
        /// directly. Negating 0.0 gives -0.0.
        /// </summary>
        public static Operand Negate(Operand value)
        {
            return new DoubleValue(-value.AsDouble());
        }

        /// <summary>
        /// The cast unboxes, so only a boxed double is accepted. A boxed float or int throws
        /// InvalidCastException, and null throws NullReferenceException, unlike the Convert-based
        /// setters of the integer wrappers.
        /// </summary>
        public override void SetValue(object value)
        {
            doubleValue = (double)value;
        }

        /// <summary>
        /// IntPtr.Size is 4 in a 32-bit process. There the double is first cut to uint, so the
        /// value handed to the constructor fits in 32 bits; a 64-bit process keeps the full ulong.
        /// </summary>
        public override UIntPtr ToUIntPtr()
        {
            ulong v;
            if (System.IntPtr.Size == 4)
            {
                v = (uint)doubleValue;
            }
            else
            {
                v = (ulong)doubleValue;
            }
            return new System.UIntPtr(v);
        }

        /// <summary>
        /// Casts to ushort first because char is a 16-bit unsigned code unit; 65.7 truncates to 65
        /// and yields the char with code 65.
        /// </summary>
        public override char AsChar()
        {
            return (char)(ushort)doubleValue;
        }

        public override uint AsUInt32()
        {
            return (uint)doubleValue;
        }

        public override short AsInt16()
        {
            return (short)doubleValue;
        }

        /// <summary>
        /// Mirrors ToUIntPtr with signed types. A 64-bit process casts to long, while a 32-bit
        /// process casts to int so the value fits a 32-bit IntPtr.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            long v;
            if (System.IntPtr.Size != 4)
            {
                v = (long)doubleValue;
            }
            else
            {
                v = (int)doubleValue;
            }
            return new System.IntPtr(v);
        }

        public override ulong AsUInt64()
        {
            return (ulong)doubleValue;
        }

        public override byte AsByte()
        {
            return (byte)doubleValue;
        }

        public override sbyte AsSByte()
        {
            return (sbyte)doubleValue;
        }

        /// <summary>
        /// Type-code dispatch therefore treats this wrapper as a double.
        /// </summary>
        public override System.TypeCode GetTypeCode()
        {
            return System.TypeCode.Double;
        }

        public override double AsDouble()
        {
            return doubleValue;
        }

        public static Operand Subtract(Operand left, Operand right, bool checkOverflow, bool unbox)
        {
            Operand l = unbox ? left.Unbox() : left;
            double a = l.AsDouble();
            Operand r = unbox ? right.Unbox() : right;
            double b = r.AsDouble();
            return new DoubleValue(a - b);
        }

        public override long AsInt64()
        {
            return (long)doubleValue;
        }

        public override object GetValue()
        {
            return doubleValue;
        }

        public static Operand Multiply(Operand left, Operand right, bool checkOverflow, bool unbox)
        {
            Operand l = unbox ? left.Unbox() : left;
            double a = l.AsDouble();
            Operand r = unbox ? right.Unbox() : right;
            double b = r.AsDouble();
            return new DoubleValue(a * b);
        }

        /// <summary>
        /// Compares both sides as doubles and returns the outcome as an IntValue: 8 when equal, 2
        /// when left is greater, 64 otherwise. Every comparison with NaN is false, so NaN on either
        /// side falls into the last branch. For example, CompareTo(NaN, 1) gives 64, the same as
        /// comparing 1 with 2.
        /// </summary>
        public static Operand CompareTo(Operand left, Operand right, bool unbox)
        {
            Operand l = unbox ? left.Unbox() : left;
            double a = l.AsDouble();
            Operand r = unbox ? right.Unbox() : right;
            double b = r.AsDouble();
            int flags;
            if (a == b)
            {
                flags = 8;
            }
            else if (a > b)
            {
                flags = 2;
            }
            else
            {
                flags = 64;
            }
            return new IntValue(flags);
        }

        public override ushort AsUInt16()
        {
            return (ushort)doubleValue;
        }

        /// <summary>
        /// Convert.ToBoolean is true for any nonzero double. Both 0.0 and -0.0 give false, while
        /// NaN gives true.
        /// </summary>
        public override bool AsBoolean()
        {
            return Convert.ToBoolean(doubleValue);
        }

        public DoubleValue(double value)
        {
            doubleValue = value;
        }
    }

    /// <summary>
    /// String
    /// </summary>
    private sealed class StringValue : Anchor
    {
        /// <summary>
        /// May be null, and AsBoolean reports that state as false.
        /// </summary>
        private string text;

        /// <summary>
        /// Only null counts as false, so an empty string returns true.
        /// </summary>
        public override bool AsBoolean()
        {
            return text != null;
        }

        public override void SetValue(object value)
        {
            // Null stays null; any other value goes through Convert.ToString, so a boxed 42 is
            // stored as "42".
            text = value == null ? null : Convert.ToString(value);
        }

        public override Operand Resolve()
        {
            return new StringValue(text);
        }

        /// <summary>
        /// Returns the stored text itself, which is null when the wrapper holds null.
        /// </summary>
        public override string ToString()
        {
            return text;
        }

        /// <summary>
        /// Reports Object rather than String, so type-code dispatch groups this wrapper with
        /// non-primitive values.
        /// </summary>
        public override System.TypeCode GetTypeCode()
        {
            return System.TypeCode.Object;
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
    /// Int16
    /// </summary>
    private sealed class ShortValue : Operand
    {
        private short shortValue;

        public override object GetValue()
        {
            return shortValue;
        }

        public override void SetValue(object value)
        {
            // Convert.ToInt16 parses strings and rounds doubles. It throws OverflowException
            // outside -32768..32767, e.g. for "40000".
            shortValue = Convert.ToInt16(value);
        }

        public override uint AsUInt32()
        {
            // The value is sign-extended and then reinterpreted, so -1 becomes 4294967295.
            return (uint)shortValue;
        }

        public override int AsInt32()
        {
            return shortValue;
        }

        public override Operand Resolve()
        {
            return new ShortValue(shortValue);
        }

        /// <summary>
        /// Widens through AsInt32, so the sign is kept: -5 becomes IntValue(-5).
        /// </summary>
        public override Anchor AsEmpty()
        {
            return new IntValue(AsInt32());
        }

        public override ushort AsUInt16()
        {
            // Bits are reinterpreted, not clamped: -1 gives 65535.
            return (ushort)shortValue;
        }

        public override byte AsByte()
        {
            return (byte)shortValue;
        }

        public override sbyte AsSByte()
        {
            // Keeps only the low 8 bits: 300 becomes 44 and 200 becomes -56.
            return (sbyte)shortValue;
        }

        public override short AsInt16()
        {
            return shortValue;
        }

        public ShortValue(short value)
        {
            shortValue = value;
        }
    }

    /// <summary>
    /// UInt16
    /// </summary>
    private sealed class UShortValue : Operand
    {
        private ushort ushortValue;

        public override Operand Resolve()
        {
            return new UShortValue(ushortValue);
        }

        public override Type GetClrType()
        {
            return typeof(ushort);
        }

        public override sbyte AsSByte()
        {
            return (sbyte)ushortValue;
        }

        public override uint AsUInt32()
        {
            return ushortValue;
        }

        public override short AsInt16()
        {
            // Values above 32767 wrap, so 40000 becomes -25536.
            return (short)ushortValue;
        }

        public override void SetValue(object value)
        {
            // Convert.ToUInt16 throws for negatives or values above 65535, whereas the As* casts
            // wrap.
            ushortValue = Convert.ToUInt16(value);
        }

        public override ushort AsUInt16()
        {
            return ushortValue;
        }

        public override byte AsByte()
        {
            return (byte)ushortValue;
        }

        public override object GetValue()
        {
            return ushortValue;
        }

        public override Anchor AsEmpty()
        {
            // Zero-extends, so 65535 stays 65535 as an IntValue.
            return new IntValue(AsInt32());
        }

        public override int AsInt32()
        {
            return ushortValue;
        }

        public UShortValue(ushort value)
        {
            ushortValue = value;
        }
    }

    /// <summary>
    /// bool值
    /// </summary>
    private sealed partial class BoolValue : Operand
    {
        private bool boolValue;

        public override Anchor AsEmpty()
        {
            // Through AsInt32, true becomes IntValue(1) and false becomes IntValue(0).
            return new IntValue(AsInt32());
        }

        public override void SetValue(object value)
        {
            // Convert.ToBoolean treats any nonzero number as true and accepts "True" or "False" in
            // any case. Other strings throw FormatException.
            boolValue = Convert.ToBoolean(value);
        }

        public override Operand Resolve()
        {
            return new BoolValue(boolValue);
        }

        public override object GetValue()
        {
            return boolValue;
        }

        public override Type GetClrType()
        {
            return typeof(bool);
        }

        public override int AsInt32()
        {
            return boolValue ? 1 : 0;
        }
    }

    /// <summary>
    /// Char
    /// </summary>
    private sealed class CharValue : Operand
    {
        private char charValue;

        public override Operand Resolve()
        {
            return new CharValue(charValue);
        }

        public override void SetValue(object value)
        {
            // Convert.ToChar accepts integers in 0..65535 and one-character strings; longer
            // strings and out-of-range numbers throw.
            charValue = Convert.ToChar(value);
        }

        public override ushort AsUInt16()
        {
            return charValue;
        }

        public override object GetValue()
        {
            return charValue;
        }

        public override uint AsUInt32()
        {
            return charValue;
        }

        public override Type GetClrType()
        {
            return typeof(char);
        }

        public override byte AsByte()
        {
            // Keeps the low 8 bits, so code 300 gives 44.
            return (byte)charValue;
        }

        public override sbyte AsSByte()
        {
            return (sbyte)charValue;
        }

        public override int AsInt32()
        {
            return charValue;
        }

        public override Anchor AsEmpty()
        {
            return new IntValue(AsInt32());
        }

        public override short AsInt16()
        {
            // Codes above 32767 become negative, e.g. 65535 gives -1.
            return (short)charValue;
        }

        public CharValue(char value)
        {
            charValue = value;
        }
    }

    /// <summary>
    /// Byte
    /// </summary>
    private sealed partial class ByteValue : Operand
    {
        private byte byteValue;

        public override byte AsByte()
        {
            return byteValue;
        }

        public override Type GetClrType()
        {
            return typeof(byte);
        }

        public override ushort AsUInt16()
        {
            return byteValue;
        }

        public override int AsInt32()
        {
            return byteValue;
        }

        public override object GetValue()
        {
            return byteValue;
        }

        public override sbyte AsSByte()
        {
            // Bytes above 127 are reinterpreted as negative, so 255 becomes -1.
            return (sbyte)byteValue;
        }

        public override void SetValue(object value)
        {
            byteValue = Convert.ToByte(value);
        }

        public override Operand Resolve()
        {
            return new ByteValue(byteValue);
        }

        public override uint AsUInt32()
        {
            return byteValue;
        }

        public override short AsInt16()
        {
            return byteValue;
        }

        public override Anchor AsEmpty()
        {
            // Zero-extends, so byte 255 becomes IntValue(255).
            return new IntValue(AsInt32());
        }
    }

    /// <summary>
    /// SByte
    /// </summary>
    private sealed partial class SByteValue : Operand
    {
        private sbyte sbyteValue;

        public override uint AsUInt32()
        {
            // Sign extension turns -1 into 4294967295 and -128 into 4294967168.
            return (uint)sbyteValue;
        }

        public override ushort AsUInt16()
        {
            // Sign extension then truncation turns -1 into 65535.
            return (ushort)sbyteValue;
        }

        public override Type GetClrType()
        {
            return typeof(sbyte);
        }

        public override byte AsByte()
        {
            // -1 becomes 255, since only the bit pattern is kept.
            return (byte)sbyteValue;
        }

        public override Operand Resolve()
        {
            return new SByteValue(sbyteValue);
        }

        public override Anchor AsEmpty()
        {
            // The sign is kept, so -128 becomes IntValue(-128).
            return new IntValue(AsInt32());
        }

        public override void SetValue(object value)
        {
            // Convert.ToSByte throws OverflowException outside -128..127.
            sbyteValue = Convert.ToSByte(value);
        }

        public override short AsInt16()
        {
            return sbyteValue;
        }

        public override int AsInt32()
        {
            return sbyteValue;
        }

        public override sbyte AsSByte()
        {
            return sbyteValue;
        }

        public override object GetValue()
        {
            return sbyteValue;
        }
    }

    /// <summary>
    /// UInt32
    /// </summary>
    private sealed class UIntValue : Operand
    {
        private uint uintValue;

        public override Anchor AsEmpty()
        {
            // Goes through AsInt32, which reinterprets the bits, so uint.MaxValue becomes
            // IntValue(-1).
            return new IntValue(AsInt32());
        }

        public override sbyte AsSByte()
        {
            return (sbyte)uintValue;
        }

        public override int AsInt32()
        {
            // Values above int.MaxValue wrap, e.g. 3000000000 becomes -1294967296.
            return (int)uintValue;
        }

        public override void SetValue(object value)
        {
            uintValue = Convert.ToUInt32(value);
        }

        public override short AsInt16()
        {
            return (short)uintValue;
        }

        public override byte AsByte()
        {
            // Keeps the low 8 bits, so 256 gives 0 and 257 gives 1.
            return (byte)uintValue;
        }

        public override ushort AsUInt16()
        {
            return (ushort)uintValue;
        }

        public override Operand Resolve()
        {
            return new UIntValue(uintValue);
        }

        public override object GetValue()
        {
            return uintValue;
        }

        public override uint AsUInt32()
        {
            return uintValue;
        }

        public UIntValue(uint value)
        {
            uintValue = value;
        }
    }

    /// <summary>
    /// UInt64
    /// </summary>
    private sealed class ULongValue : Operand
    {
        private ulong ulongValue;

        public override byte AsByte()
        {
            return (byte)ulongValue;
        }

        public override ulong AsUInt64()
        {
            return ulongValue;
        }

        public override short AsInt16()
        {
            return (short)ulongValue;
        }

        public override Operand Resolve()
        {
            return new ULongValue(ulongValue);
        }

        public override uint AsUInt32()
        {
            return (uint)ulongValue;
        }

        public override object GetValue()
        {
            return ulongValue;
        }

        public override int AsInt32()
        {
            return (int)ulongValue;
        }

        public override void SetValue(object value)
        {
            ulongValue = Convert.ToUInt64(value);
        }

        public override long AsInt64()
        {
            // Values above long.MaxValue wrap negative; ulong.MaxValue gives -1.
            return (long)ulongValue;
        }

        public override ushort AsUInt16()
        {
            return (ushort)ulongValue;
        }

        public override Type GetClrType()
        {
            return typeof(ulong);
        }

        public override Anchor AsEmpty()
        {
            // Widens to LongValue rather than IntValue, so all 64 bits are kept. Because AsInt64
            // reinterprets them, values above long.MaxValue come out negative.
            return new LongValue(AsInt64());
        }

        public override sbyte AsSByte()
        {
            return (sbyte)ulongValue;
        }

        public ULongValue(ulong value)
        {
            ulongValue = value;
        }
    }

    /// <summary>
    /// Object
    /// </summary>
    private sealed partial class ObjectWrapper : Anchor
    {
        /// <summary>
        /// Holds any reference unchanged; nothing converts it on the way in or out.
        /// </summary>
        private object content;

        public override object GetValue()
        {
            return content;
        }

        public override bool AsBoolean()
        {
            // Any non-null content counts as true, so a boxed false or 0 also returns true.
            return content != null;
        }

        public override void SetValue(object value)
        {
            // Stores the reference itself, so later changes to a mutable object show through
            // GetValue.
            content = value;
        }
    }
}
