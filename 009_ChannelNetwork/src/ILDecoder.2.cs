/*
 * Wrapper classes that each hold one primitive, string or object value and expose it through a
 * common set of overrides: casts to the other numeric types, boxing with GetValue, replacing it
 * with SetValue, copying, and reporting a type. SingleValue and DoubleValue add static arithmetic
 * and compare helpers. These helpers read two StackValue operands, optionally pass each one
 * through Identity() first, compute in float or double, and return a new wrapper. AsEmptyValue
 * converts the narrow integer wrappers to an Int32Value, and UInt64Value to an Int64Value.
 */
using System;

public partial class ILDecoder
{
    partial class SingleValue : AccessorBase
    {
        public override void SetValue(object input)
        {
            // Convert.ToSingle accepts any IConvertible, so a boxed int, double or numeric string
            // all work; a null input gives 0.
            rz = System.Convert.ToSingle(input);
        }
        public override double ToDouble()
        {
            return rz;
        }
        public override ulong ToUInt64()
        {
            // The cast truncates toward zero, so 3.9f gives 3.
            return (ulong)rz;
        }
        /// <summary>
        /// The useIdentity flag decides whether each operand is first replaced by its Identity()
        /// before ToSingle is read. The quotient is computed in float, so 1 / 3 gives 0.33333334f.
        /// Dividing by zero gives infinity or NaN rather than throwing.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool useIdentity)
        {
            return
                new SingleValue
                (
                    (useIdentity ? left.Identity() : left)
                    .ToSingle()
                    /(useIdentity ? right.Identity() : right)
                    .ToSingle()
                );
        }
        public override ushort ToUInt16()
        {
            return (ushort)rz;
        }
        public override long ToInt64()
        {
            return (long)rz;
        }
    }
    class DoubleValue : AccessorBase
    {
        public DoubleValue(double value)
        {
            this.value = value;
        }
        double value;
        /// <summary>
        /// Both operands are widened to double before adding, so a SingleValue and a DoubleValue
        /// can be mixed; the result is always a new DoubleValue.
        /// </summary>
        public static StackValue Add(StackValue left, StackValue right, bool option, bool useIdentity)
        {
            return
                new DoubleValue
                (
                    (useIdentity ? left.Identity() : left)
                    .ToDouble()
                    +(useIdentity ? right.Identity() : right)
                    .ToDouble()
                );
        }
        /// <summary>
        /// The left operand is the minuend: for 5.0 and 2.0 the result is 3.0, not -3.0.
        /// </summary>
        public static StackValue Subtract(StackValue left, StackValue right, bool option, bool useIdentity)
        {
            return
                new DoubleValue
                (
                    (useIdentity ? left.Identity() : left)
                    .ToDouble()
                   -(useIdentity ? right.Identity() : right)
                    .ToDouble()
                );
        }
        /// <summary>
        /// Returns an Int32Value holding 0x20 when the operands are equal, 4 when the first is
        /// greater, and 0x40 otherwise. For example, 2.0 against 1.0 gives 4. If either side is
        /// NaN, both == and &gt; are false, so the result is 0x40.
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right, bool useIdentity)
        {
            double first = (useIdentity ? left.Identity() : left).ToDouble();
            double second = (useIdentity ? right.Identity() : right).ToDouble();
            if (first == second)
                return new Int32Value(0x20);
            return new Int32Value(first > second ? 4 : 0x40);
        }
        /// <summary>
        /// The operands are divided as doubles, so 7 / 2 gives 3.5 and not 3. A zero divisor yields
        /// infinity or NaN instead of an exception.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool useIdentity)
        {
            return new DoubleValue
            (
                (useIdentity ? left.Identity() : left).ToDouble()
               /(useIdentity ? right.Identity() : right).ToDouble()
            );
        }
        public static StackValue Multiply(StackValue left, StackValue right, bool option, bool useIdentity)
        {
            return new DoubleValue
            (
                (useIdentity ? left.Identity() : left).ToDouble()
               *(useIdentity ? right.Identity() : right).ToDouble()
            );
        }
        /// <summary>
        /// Unlike the binary helpers, this takes no useIdentity flag and reads the operand
        /// directly.
        /// </summary>
        public static StackValue Negate(StackValue operand)
        {
            return new DoubleValue(-operand.ToDouble());
        }
        public override double ToDouble()
        {
            return value;
        }
        /// <summary>
        /// This is an unboxing cast, so the input must be a boxed double. A boxed int or float
        /// throws InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        public override void SetValue(object input)
        {
            value = (double)input;
        }
        public override sbyte ToSByte()
        {
            return (sbyte)value;
        }
        public override byte ToByte()
        {
            return (byte)value;
        }
        public override char ToChar()
        {
            // The value goes through ushort to become a UTF-16 code unit: 65.7 truncates to 65,
            // which gives 'A'.
            return (char)(ushort)value;
        }
        public override short ToInt16()
        {
            return (short)value;
        }
        public override ushort ToUInt16()
        {
            return (ushort)value;
        }
        /// <summary>
        /// Truncates toward zero, so -2.5 gives -2.
        /// </summary>
        public override int ToInt322()
        {
            return (int)value;
        }
        public override uint ToUInt32()
        {
            return (uint)value;
        }
        public override long ToInt64()
        {
            return (long)value;
        }
        public override ulong ToUInt64()
        {
            return (ulong)value;
        }
        /// <summary>
        /// An IntPtr.Size of 4 means a 32-bit process, so the value is narrowed through int;
        /// otherwise it goes through long.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            return new IntPtr(
                IntPtr.Size == 4
                ?
                    (int)value
                :
                    (long)value);
        }
        public override UIntPtr ToUIntPtr()
        {
            return new UIntPtr(
                IntPtr.Size == 4
                ?
                    (uint)value
                :
                    (ulong)value);
        }
        public override float ToSingle()
        {
            return (float)value;
        }
        /// <summary>
        /// Convert.ToBoolean(double) is true for any non-zero value, NaN included, and false only
        /// for 0 and -0.
        /// </summary>
        public override bool ToBoolean()
        {
            return Convert.ToBoolean(value);
        }
        public override System.TypeCode GetTypeCode()
        {
            return TypeCode.Double;
        }
        /// <summary>
        /// A new instance is returned so that a later SetValue on the copy leaves the original
        /// unchanged.
        /// </summary>
        public override StackValue Copy()
        {
            return new DoubleValue(value);
        }
        public override object GetValue()
        {
            return value;
        }
    }
    class StringValue : AccessorBase
    {
        public StringValue(string value)
        {
            this.value = value;
        }
        string value;
        public override bool ToBoolean()
        {
            // True whenever a string reference is held; false only for null.
            return null != this.value;
        }
        public override StackValue Copy()
        {
            return new StringValue(this.value);
        }
        public override void SetValue(object input)
        {
            // A null input is kept as null rather than passed to Convert.ToString. Any other
            // object is stored as its string form, so a boxed 42 becomes "42".
            this.value = input != null ? Convert.ToString(input) : null;
        }
        /// <summary>
        /// Returns the held string itself, which may be null.
        /// </summary>
        public override string ToString()
        {
            return this.value;
        }
        public override object GetValue()
        {
            return value;
        }
        public override System.TypeCode GetTypeCode()
        {
            // Reports TypeCode.Object, not TypeCode.String, matching the reference-like ToBoolean
            // above.
            return TypeCode.Object;
        }
    }
    partial class Int16Value : StackValue
    {
        short value;
        public override void SetValue(object input)
        {
            value = System.Convert.ToInt16(input);
        }
        public override int ToInt322()
        {
            return value;
        }
        public override sbyte ToSByte()
        {
            return (sbyte)value;
        }
        public override byte ToByte()
        {
            return (byte)value;
        }
        /// <summary>
        /// In an unchecked context a negative short is sign-extended and then reinterpreted, so -1
        /// gives 4294967295.
        /// </summary>
        public override uint ToUInt32()
        {
            return (uint)value;
        }
        /// <summary>
        /// The value is widened with sign extension: -5 becomes Int32Value(-5).
        /// </summary>
        public override AccessorBase AsEmptyValue()
        {
            return new Int32Value(ToInt322());
        }
        public override StackValue Copy()
        {
            return new Int16Value(value);
        }
        public override ushort ToUInt16()
        {
            return (ushort)value;
        }
        public override short ToInt16()
        {
            return (short)value;
        }
        public override object GetValue()
        {
            return value;
        }
    }
    class UInt16Value : StackValue
    {
        public UInt16Value(ushort value)
        {
            this.value = value;
        }
        ushort value;
        public override uint ToUInt32()
        {
            return value;
        }
        public override void SetValue(object input)
        {
            value = Convert.ToUInt16(input);
        }
        public override int ToInt322()
        {
            return value;
        }
        /// <summary>
        /// Values above 127 wrap: 200 gives -56.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)value;
        }
        public override byte ToByte()
        {
            return (byte)value;
        }
        public override StackValue Copy()
        {
            return new UInt16Value(value);
        }
        /// <summary>
        /// Values above 32767 wrap: 65535 gives -1.
        /// </summary>
        public override short ToInt16()
        {
            return (short)value;
        }
        public override ushort ToUInt16()
        {
            return value;
        }
        /// <summary>
        /// The value is zero-extended, so 65535 stays 65535 in the Int32Value.
        /// </summary>
        public override AccessorBase AsEmptyValue()
        {
            return new Int32Value(ToInt322());
        }
        public override object GetValue()
        {
            return value;
        }
        public override System.Type GetNativeType()
        {
            return typeof(ushort);
        }
    }
    partial class BoolValue : StackValue
    {
        bool value;
        public override void SetValue(object input)
        {
            // Convert.ToBoolean treats any non-zero number as true; it also accepts the strings
            // "True" and "False".
            value = Convert.ToBoolean(input);
        }
        /// <summary>
        /// Maps true to 1 and false to 0. AsEmptyValue below relies on this mapping.
        /// </summary>
        public override int ToInt322()
        {
            return value ? 1 : 0;
        }
        public override StackValue Copy()
        {
            return new BoolValue(value);
        }
        public override AccessorBase AsEmptyValue()
        {
            return new Int32Value(ToInt322());
        }
        public override object GetValue()
        {
            return value;
        }
        public override System.Type GetNativeType()
        {
            return typeof(bool);
        }
    }
    partial class CharValue : StackValue
    {
        char value;
        public override void SetValue(object input)
        {
            value = Convert.ToChar(input);
        }
        /// <summary>
        /// The char widens to its UTF-16 code unit, so 'A' gives 65.
        /// </summary>
        public override int ToInt322()
        {
            return value;
        }
        public override short ToInt16()
        {
            return (short)value;
        }
        public override ushort ToUInt16()
        {
            return value;
        }
        public override StackValue Copy()
        {
            return new CharValue(value);
        }
        public override sbyte ToSByte()
        {
            return (sbyte)value;
        }
        public override byte ToByte()
        {
            return (byte)value;
        }
        public override AccessorBase AsEmptyValue()
        {
            return new Int32Value(ToInt322());
        }
        public override uint ToUInt32()
        {
            return (uint)value;
        }
        public override object GetValue()
        {
            return value;
        }
        public override System.Type GetNativeType()
        {
            return typeof(char);
        }
    }
    partial class ByteValue : StackValue
    {
        byte value;
        /// <summary>
        /// A byte is always zero-extended, so 255 becomes Int32Value(255).
        /// </summary>
        public override AccessorBase AsEmptyValue()
        {
            return new Int32Value(ToInt322());
        }
        public override object GetValue()
        {
            return value;
        }
        public override sbyte ToSByte()
        {
            // Values above 127 wrap: 200 gives -56.
            return (sbyte)value;
        }
        public override byte ToByte()
        {
            return (byte)value;
        }
        public override short ToInt16()
        {
            return (short)value;
        }
        public override int ToInt322()
        {
            return (int)value;
        }
        public override void SetValue(object input)
        {
            value = Convert.ToByte(input);
        }
        public override ushort ToUInt16()
        {
            return (ushort)value;
        }
        public override uint ToUInt32()
        {
            return (uint)value;
        }
        public override ILDecoder.StackValue Copy()
        {
            return new ByteValue(value);
        }
        public override System.Type GetNativeType()
        {
            return typeof(byte);
        }
    }
    partial class SByteValue : StackValue
    {
        sbyte value;
        public override object GetValue()
        {
            return value;
        }
        public override void SetValue(object input)
        {
            value = Convert.ToSByte(input);
        }
        public override sbyte ToSByte()
        {
            return value;
        }
        public override byte ToByte()
        {
            return (byte)value;
        }
        public override int ToInt322()
        {
            return value;
        }
        public override System.Type GetNativeType()
        {
            return typeof(sbyte);
        }
        /// <summary>
        /// Sign extension followed by reinterpretation makes -1 give 4294967295.
        /// </summary>
        public override uint ToUInt32()
        {
            return (uint)value;
        }
        public override ushort ToUInt16()
        {
            return (ushort)value;
        }
        public override ILDecoder.StackValue Copy()
        {
            return new SByteValue(value);
        }
        /// <summary>
        /// Sign extension keeps negatives intact, so -1 becomes Int32Value(-1).
        /// </summary>
        public override ILDecoder.AccessorBase AsEmptyValue()
        {
            return new Int32Value(ToInt322());
        }
        public override short ToInt16()
        {
            return value;
        }
    }
    partial class UInt32Value : ILDecoder.StackValue
    {
        uint value;
        /// <summary>
        /// Goes through ToInt322, which reinterprets the bits, so 4294967295 becomes
        /// Int32Value(-1).
        /// </summary>
        public override AccessorBase AsEmptyValue()
        {
            return new Int32Value(ToInt322());
        }
        public override sbyte ToSByte()
        {
            return (sbyte)value;
        }
        public override uint ToUInt32()
        {
            return value;
        }
        public override System.Type GetNativeType()
        {
            return typeof(uint);
        }
        public override ILDecoder.StackValue Copy()
        {
            return new UInt32Value(
                value
            );
        }
        public override object GetValue()
        {
            return value;
        }
        /// <summary>
        /// Reinterprets all 32 bits in an unchecked context: 3000000000 gives -1294967296.
        /// </summary>
        public override int ToInt322()
        {
            return (int)value;
        }
        public override short ToInt16()
        {
            return (short)value;
        }
        public override void SetValue(object input)
        {
            value = Convert.ToUInt32(input);
        }
        public override ushort ToUInt16()
        {
            return (ushort)value;
        }
        public override byte ToByte()
        {
            return (byte)value;
        }
    }
    class UInt64Value : StackValue
    {
        public UInt64Value(ulong value)
        {
            this.value = value;
        }
        ulong value;
        /// <summary>
        /// Reinterprets all 64 bits, so ulong.MaxValue gives -1.
        /// </summary>
        public override long ToInt64()
        {
            return (long)value;
        }
        public override ulong ToUInt64()
        {
            return value;
        }
        public override byte ToByte()
        {
            return (byte)value;
        }
        public override sbyte ToSByte()
        {
            return (sbyte)value;
        }
        public override int ToInt322()
        {
            return (int)value;
        }
        /// <summary>
        /// Widens to Int64Value rather than Int32Value so that no bits are lost; ToInt64
        /// reinterprets them, so ulong.MaxValue becomes -1.
        /// </summary>
        public override AccessorBase AsEmptyValue()
        {
            return new Int64Value(ToInt64());
        }
        public override ushort ToUInt16()
        {
            return (ushort)value;
        }
        public override uint ToUInt32()
        {
            return (uint)value;
        }
        public override StackValue Copy()
        {
            return new UInt64Value(value);
        }
        public override object GetValue()
        {
            return value;
        }
        public override short ToInt16()
        {
            return (short)value;
        }
        public override void SetValue(object input)
        {
            value = Convert.ToUInt64(input);
        }
    }
    partial class ObjectValue : AccessorBase
    {
        object value;
        /// <summary>
        /// The reference is stored as given, with no conversion, so null is allowed.
        /// </summary>
        public override void SetValue(object input) => value = input;
        public override bool ToBoolean() => null != this.value;
        /// <summary>
        /// Operands are compared with == on object, which is reference equality. Two separately
        /// boxed 5s therefore count as unequal, and only the same reference, or two nulls, gives
        /// 0x20. Otherwise the result is 0x40 when the second value is non-null and 4 when it is
        /// null.
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right)
        {
            object first = left.GetValue();
            object second = right.GetValue();
            if (first == second)
                return new Int32Value(0x20);
            return new Int32Value(second != null ? 0x40 : 4);
        }
        public override System.TypeCode GetTypeCode() => TypeCode.Object;
        public override System.Type GetNativeType() => typeof(object);
        /// <summary>
        /// The copy holds the same reference, not a clone of the referenced object.
        /// </summary>
        public override StackValue Copy()
        => new ObjectValue(value);
        public override object GetValue() => value;
    }
}
