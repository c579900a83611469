/*
 * Nested wrappers that each hold one double, string, small integer, char, bool, unsigned value,
 * object reference or pointer, and expose it through a shared set of overrides. GetValue boxes the
 * held value and SetValue replaces it from any object through the matching Convert method. The To*
 * overrides convert to other widths with plain casts that keep the low bits, and Clone makes a new
 * wrapper of the same kind. AsEmptyValue widens the small integer kinds into an Int32Value and the
 * 64-bit unsigned kind into an Int64Value. Two static helpers build new values from two operands:
 * a reference comparison that returns an Int32Value code, and a pointer-sized addition whose
 * result is boxed as a pointer.
 */
#region using…

using System;
using System.Reflection;

#endregion

public partial class DynamicValue
{
    private sealed partial class DoubleValue : Accessor
    {
        /// <summary>
        /// The cast truncates toward zero, so 3.7 gives 3 and 65535.9 gives 65535; outside the
        /// ushort range, an unchecked double-to-integer cast gives no defined result.
        /// </summary>
        public override ushort ToUInt16()
        {
            double num = doubleValue;
            return (ushort)num;
        }

        /// <summary>
        /// The value is stored as given, with no range or NaN check.
        /// </summary>
        public DoubleValue(double doubleValue)
        {
            this.doubleValue = doubleValue;
        }
    }

    private sealed partial class StringValue : Accessor
    {
        private string stringValue;

        /// <summary>
        /// A null stays null instead of being converted. Other inputs go through Convert.ToString,
        /// so formatted types follow the current culture: 1.5 can become "1,5" where the comma is
        /// the decimal separator.
        /// </summary>
        public override void SetValue(object o)
        {
            string text;
            if (o == null)
            {
                text = null;
            }
            else
            {
                text = Convert.ToString(o);
            }
            stringValue = text;
        }

        /// <summary>
        /// Returns the stored reference unchanged, so it yields null after SetValue(null) or
        /// construction with null.
        /// </summary>
        public override string ToString()
        {
            return stringValue;
        }

        public override Type GetValueType()
        {
            return typeof(string);
        }

        /// <summary>
        /// Only null counts as false; the text is never parsed, so the string "false" gives true.
        /// </summary>
        public override bool ToBoolean()
        {
            return stringValue != null;
        }

        /// <summary>
        /// Reports TypeCode.Object, not TypeCode.String, so code that switches on the type code
        /// groups strings with object references such as ExceptionValue.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        public override object GetValue()
        {
            return stringValue;
        }

        /// <summary>
        /// The string reference is shared, but strings are immutable and SetValue replaces the
        /// field, so the copy and the original change independently.
        /// </summary>
        public override StackValue Clone()
        {
            return new StringValue(stringValue);
        }
    }

    /// <summary>
    /// Holds a short. Narrowing casts keep the low bits, so 300 gives 44 as a byte or sbyte and -1
    /// gives 255. Widening to unsigned sign-extends, so -1 gives 65535 as ushort and 4294967295 as
    /// uint.
    /// </summary>
    private sealed class Int16Value : StackValue
    {
        private short shortValue;

        public override object GetValue()
        {
            return shortValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)shortValue;
        }

        public override byte ToByte()
        {
            return (byte)shortValue;
        }

        public override uint ToUInt32()
        {
            return (uint)shortValue;
        }

        public override StackValue Clone()
        {
            return new Int16Value(shortValue);
        }

        public override int ToInt32()
        {
            return shortValue;
        }

        public override ushort ToUInt16()
        {
            return (ushort)shortValue;
        }

        /// <summary>
        /// ToInt32 sign-extends, so -5 becomes Int32Value(-5).
        /// </summary>
        public override Accessor AsEmptyValue()
        {
            int num2 = ToInt32();
            return new Int32Value(num2);
        }

        public override short ToInt16()
        {
            return shortValue;
        }

        public override void SetValue(object o)
        {
            // Convert.ToInt16 throws OverflowException for values outside the short range, such as
            // 40000. It throws FormatException for non-numeric text and turns null into 0.
            shortValue = Convert.ToInt16(o);
        }

        public Int16Value(short int16Value)
        {
            this.shortValue = int16Value;
        }
    }

    private sealed partial class UInt16Value : StackValue
    {
        /// <summary>
        /// Holds a ushort. ToInt32 and ToUInt32 zero-extend, so 65535 stays 65535, while ToInt16
        /// reinterprets it as -1 and ToSByte turns 200 into -56.
        /// </summary>
        private ushort ushortValue;

        public override byte ToByte()
        {
            return (byte)ushortValue;
        }

        /// <summary>
        /// Zero-extension means any ushort fits in an Int32Value unchanged.
        /// </summary>
        public override Accessor AsEmptyValue()
        {
            return new Int32Value(ToInt32());
        }

        public override StackValue Clone()
        {
            return new UInt16Value(ushortValue);
        }

        public override int ToInt32()
        {
            return ushortValue;
        }

        public override void SetValue(object o)
        {
            ushortValue = Convert.ToUInt16(o);
        }

        public override uint ToUInt32()
        {
            return (uint)ushortValue;
        }

        public override short ToInt16()
        {
            return (short)ushortValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)ushortValue;
        }

        public override ushort ToUInt16()
        {
            return ushortValue;
        }

        public override Type GetValueType()
        {
            return typeof(ushort);
        }

        public override object GetValue()
        {
            return ushortValue;
        }
    }

    private sealed class BoolValue : StackValue
    {
        /// <summary>
        /// Holds a bool. Every numeric view of it goes through ToInt32, which maps true to 1 and
        /// false to 0.
        /// </summary>
        private bool boolValue;

        public override object GetValue()
        {
            return boolValue;
        }

        /// <summary>
        /// Convert.ToBoolean treats any nonzero number as true, parses text such as "True" or
        /// "false" and throws FormatException on other text, and turns null into false.
        /// </summary>
        public override void SetValue(object o)
        {
            boolValue = Convert.ToBoolean(o);
        }

        public override int ToInt32()
        {
            if (!boolValue)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Produces Int32Value(1) for true and Int32Value(0) for false.
        /// </summary>
        public override Accessor AsEmptyValue()
        {
            return new Int32Value(ToInt32());
        }

        public override StackValue Clone()
        {
            return new BoolValue(boolValue);
        }

        public BoolValue(bool booleanValue)
        {
            boolValue = booleanValue;
        }
    }

    private sealed partial class CharValue : StackValue
    {
        /// <summary>
        /// Holds a char. Numeric views use its UTF-16 code unit, so 'A' gives 65.
        /// </summary>
        private char charValue;

        /// <summary>
        /// Only the low 8 bits survive, so code unit 200 gives -56 and 321 gives 65.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)charValue;
        }

        public override StackValue Clone()
        {
            return new CharValue(charValue);
        }

        public override Accessor AsEmptyValue()
        {
            int value = ToInt32();
            return new Int32Value(value);
        }

        public override short ToInt16()
        {
            return (short)charValue;
        }

        public override object GetValue()
        {
            return charValue;
        }

        public override void SetValue(object o)
        {
            // Convert.ToChar accepts text only if it is exactly one character long, and turns null
            // into '\0'.
            charValue = Convert.ToChar(o);
        }

        public override Type GetValueType()
        {
            return typeof(char);
        }

        public override int ToInt32()
        {
            return charValue;
        }

        public override ushort ToUInt16()
        {
            return charValue;
        }

        public override uint ToUInt32()
        {
            return charValue;
        }

        public override byte ToByte()
        {
            return (byte)charValue;
        }
    }

    private sealed partial class ByteValue : StackValue
    {
        /// <summary>
        /// Holds a byte. Every numeric view widens without loss except ToSByte.
        /// </summary>
        private byte byteValue;

        public override int ToInt32()
        {
            return byteValue;
        }

        /// <summary>
        /// Values above 127 wrap, so 200 becomes -56.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)byteValue;
        }

        public override void SetValue(object o)
        {
            byteValue = Convert.ToByte(o);
        }

        public override StackValue Clone()
        {
            return new ByteValue(byteValue);
        }

        public override Accessor AsEmptyValue()
        {
            return new Int32Value(ToInt32());
        }

        public override short ToInt16()
        {
            return byteValue;
        }

        public override object GetValue()
        {
            return byteValue;
        }

        public override uint ToUInt32()
        {
            return byteValue;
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

    private sealed partial class SByteValue : StackValue
    {
        /// <summary>
        /// Holds an sbyte. Signed views keep the value, while unsigned views sign-extend first: -1
        /// gives 255 as byte, 65535 as ushort and 4294967295 as uint.
        /// </summary>
        private sbyte sbyteValue;

        public override void SetValue(object o)
        {
            sbyteValue = Convert.ToSByte(o);
        }

        /// <summary>
        /// Sign extension keeps negatives, so -1 becomes Int32Value(-1).
        /// </summary>
        public override Accessor AsEmptyValue()
        {
            return new Int32Value(ToInt32());
        }

        public override short ToInt16()
        {
            return sbyteValue;
        }

        public override sbyte ToSByte()
        {
            return sbyteValue;
        }

        public override byte ToByte()
        {
            return (byte)sbyteValue;
        }

        public override int ToInt32()
        {
            return sbyteValue;
        }

        public override uint ToUInt32()
        {
            return (uint)sbyteValue;
        }

        public override Type GetValueType()
        {
            return typeof(sbyte);
        }

        public override ushort ToUInt16()
        {
            return (ushort)sbyteValue;
        }

        public override StackValue Clone()
        {
            return new SByteValue(sbyteValue);
        }

        public override object GetValue()
        {
            return sbyteValue;
        }
    }

    private sealed partial class UInt32Value : StackValue
    {
        /// <summary>
        /// Holds a uint. Narrowing casts keep the low bits, so 300 gives 44 as a byte.
        /// </summary>
        private uint uintValue;

        public override object GetValue()
        {
            return uintValue;
        }

        /// <summary>
        /// Goes through ToInt32, so values above int.MaxValue become negative: 3000000000 becomes
        /// Int32Value(-1294967296).
        /// </summary>
        public override Accessor AsEmptyValue()
        {
            return new Int32Value(ToInt32());
        }

        public override byte ToByte()
        {
            uint num = uintValue;
            return (byte)num;
        }

        public override StackValue Clone()
        {
            return new UInt32Value(uintValue);
        }

        public override void SetValue(object o)
        {
            uintValue = Convert.ToUInt32(o);
        }

        public override uint ToUInt32()
        {
            return uintValue;
        }

        /// <summary>
        /// Reinterprets the bits with no overflow check.
        /// </summary>
        public override int ToInt32()
        {
            return (int)uintValue;
        }

        public override ushort ToUInt16()
        {
            return (ushort)uintValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)uintValue;
        }

        public override short ToInt16()
        {
            return (short)uintValue;
        }
    }

    private sealed class UInt64Value : StackValue
    {
        /// <summary>
        /// Holds a ulong. Every narrower view keeps only the low bits of the value.
        /// </summary>
        private ulong ulongValue;

        /// <summary>
        /// Reinterprets the 64 bits as signed, so ulong.MaxValue gives -1.
        /// </summary>
        public override long ToInt642()
        {
            return (long)ulongValue;
        }

        public override uint ToUInt32()
        {
            return (uint)ulongValue;
        }

        public override short ToInt16()
        {
            return (short)ulongValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)ulongValue;
        }

        public override int ToInt32()
        {
            return (int)ulongValue;
        }

        /// <summary>
        /// Widens into an Int64Value, not an Int32Value as the narrower kinds do, so all 64 bits
        /// reach the result, reinterpreted as signed.
        /// </summary>
        public override Accessor AsEmptyValue()
        {
            long value = ToInt642();
            return new Int64Value(value);
        }

        public override byte ToByte()
        {
            return (byte)ulongValue;
        }

        public override StackValue Clone()
        {
            return new UInt64Value(ulongValue);
        }

        public override object GetValue()
        {
            return ulongValue;
        }

        public override ulong ToUInt64()
        {
            return ulongValue;
        }

        public override void SetValue(object o)
        {
            ulongValue = Convert.ToUInt64(o);
        }

        public override ushort ToUInt16()
        {
            return (ushort)ulongValue;
        }

        public UInt64Value(ulong uint64Value)
        {
            ulongValue = uint64Value;
        }
    }

    private sealed class ExceptionValue : Accessor
    {
        /// <summary>
        /// Holds any object reference, including null.
        /// </summary>
        private object objectValue;

        public override object GetValue()
        {
            return objectValue;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// Tests reference identity with != on object, not value equality. Each shown wrapper boxes
        /// a new object on every GetValue call, so two of them holding the same number still
        /// differ. The result is 8 when both references are the same, including when both are null.
        /// It is 1 when they differ and ub is null, and 16 when they differ and ub is not null,
        /// whatever ua holds.
        /// </summary>
        public static StackValue Compare(StackValue ua, StackValue ub)
        {
            object value2 = ua.GetValue();
            object value = ub.GetValue();
            int value3;
            if (value2 != value)
            {
                if (value != null)
                {
                    value3 = 16;
                }
                else
                {
                    value3 = 1;
                }
            }
            else
            {
                value3 = 8;
            }
            return new Int32Value(value3);
        }

        /// <summary>
        /// A shallow copy: the clone refers to the same object.
        /// </summary>
        public override StackValue Clone()
        {
            return new ExceptionValue(objectValue);
        }

        /// <summary>
        /// Only the presence of a reference counts; the object's content is never examined.
        /// </summary>
        public override bool ToBoolean()
        {
            return objectValue != null;
        }

        public override void SetValue(object o)
        {
            objectValue = o;
        }

        public ExceptionValue(object baseValue)
        {
            objectValue = baseValue;
        }
    }

    private sealed partial class BoolNotCombiner : Accessor
    {
        /// <summary>
        /// Every numeric conversion below reads from this wrapped value, not from BoxedValue or
        /// BoxedType.
        /// </summary>
        private StackValue Inner;

        /// <summary>
        /// Returned by GetValueType, and used by Add as the pointer type for Pointer.Box.
        /// </summary>
        private Type BoxedType;

        private object BoxedValue;

        /// <summary>
        /// One operand must be a BoolNotCombiner. If uA is not one, uB is cast, and that cast
        /// throws InvalidCastException when neither operand is one. The pointer width that operand
        /// reports picks 32- or 64-bit arithmetic. With checkOverflow set, checked addition throws
        /// OverflowException: unsigned 4294967295 + 1 throws, but wraps to 0 without the flag.
        /// </summary>
        public static unsafe StackValue Add(StackValue uA, StackValue uB, bool checkOverflow, bool isUnsigned)
        {
            BoolNotCombiner pointer = uA is BoolNotCombiner ? (BoolNotCombiner)uA : (BoolNotCombiner)uB;
            IntPtr address;
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                int sum;
                if (isUnsigned)
                {
                    uint left = uA.ToUInt32();
                    uint right = uB.ToUInt32();
                    uint total;
                    if (!checkOverflow)
                    {
                        total = left + right;
                    }
                    else
                    {
                        total = checked(left + right);
                    }
                    // The unsigned total is reinterpreted, not range-checked, so 3000000000
                    // becomes -1294967296 and IntPtr receives the same bit pattern.
                    sum = (int)total;
                }
                else
                {
                    int left = uA.ToInt32();
                    int right = uB.ToInt32();
                    if (!checkOverflow)
                    {
                        sum = left + right;
                    }
                    else
                    {
                        sum = checked(left + right);
                    }
                }
                address = new IntPtr(sum);
            }
            else
            {
                long sum;
                if (isUnsigned)
                {
                    ulong left = uA.ToUInt64();
                    ulong right = uB.ToUInt64();
                    ulong total;
                    if (!checkOverflow)
                    {
                        total = left + right;
                    }
                    else
                    {
                        total = checked(left + right);
                    }
                    // Reinterprets the unsigned 64-bit total in the same way before it becomes an
                    // IntPtr.
                    sum = (long)total;
                }
                else
                {
                    long left = uA.ToInt642();
                    long right = uB.ToInt642();
                    if (!checkOverflow)
                    {
                        sum = left + right;
                    }
                    else
                    {
                        sum = checked(left + right);
                    }
                }
                address = new IntPtr(sum);
            }
            // Pointer.Box wraps the raw address in a System.Reflection.Pointer and throws
            // ArgumentException when the type is not a pointer type. The result carries the
            // operand's pointer type, not the other operand's type.
            void* value = address.ToPointer();
            Type type = pointer.GetValueType();
            object boxed = Pointer.Box(value, type);
            Type type2 = pointer.GetValueType();
            return new BoolNotCombiner(boxed, type2);
        }

        public override Type GetValueType()
        {
            return BoxedType;
        }

        /// <summary>
        /// True whenever a boxed object is present, independent of the address it holds.
        /// </summary>
        public override bool ToBoolean()
        {
            return BoxedValue != null;
        }

        public override object GetValue()
        {
            return BoxedValue;
        }

        public override long ToInt642()
        {
            return Inner.ToInt642();
        }

        public override short ToInt16()
        {
            StackValue uA = Inner;
            return uA.ToInt16();
        }

        public override IntPtr ToNativeInt()
        {
            return Inner.ToNativeInt();
        }

        public override int ToInt32()
        {
            return Inner.ToInt32();
        }

        public override double ToDouble()
        {
            StackValue a = Inner;
            return a.ToDouble();
        }

        /// <summary>
        /// The code depends only on the process's pointer size, not on the stored values: UInt32
        /// with 4-byte pointers, UInt64 otherwise. Add relies on this to choose its arithmetic
        /// width.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            if (IntPtr.Size != 4)
            {
                return TypeCode.UInt64;
            }
            return TypeCode.UInt32;
        }

        public override sbyte ToSByte()
        {
            return Inner.ToSByte();
        }

        public override UIntPtr ToNativeUInt()
        {
            return Inner.ToNativeUInt();
        }
    }
}
