/*
 * Wraps primitive values, arbitrary objects and unmanaged pointers as StackValue or ValueBase
 * objects, so one base type can hold any of them. The numeric wrappers each store a single field,
 * return it boxed from GetValue, replace it through Convert in SetValue, and answer the narrower
 * To... conversions with plain casts that reinterpret or truncate bits. ToPrimitive widens the 8-,
 * 16- and 32-bit kinds, bool and char to an IntValue, and the unsigned 64-bit kind to an
 * Int64Value. PointerValue keeps a boxed pointer together with an integer wrapper of its address
 * and forwards numeric conversions to that wrapper. Its static AddValues performs pointer
 * arithmetic at the process pointer width and returns a new pointer of the same pointer type.
 */
using System;
using System.Reflection;

public partial class Deserializer
{
    private sealed partial class StringValue : ValueBase
    {
        /// <summary>
        /// Keeps the given string exactly as passed, null included, without validating it.
        /// </summary>
        public StringValue(string value)
        {
            stringValue = value;
        }
    }

    /// <summary>
    /// Holds a signed 16-bit value; the unsigned conversions sign-extend and then reinterpret, so
    /// in an unchecked context -1 reads as 65535 from ToUInt16 and 4294967295 from ToUInt32.
    /// </summary>
    private sealed class Int16Value : StackValue
    {
        private short shortValue;

        public Int16Value(short value)
        {
            shortValue = value;
        }

        public override uint ToUInt32()
        {
            return (uint)shortValue;
        }

        /// <summary>
        /// ToInt322 sign-extends, so the IntValue keeps the same number, e.g. -5 stays -5.
        /// </summary>
        public override ValueBase ToPrimitive()
        {
            return new IntValue(ToInt322());
        }

        public override StackValue Clone()
        {
            return new Int16Value(shortValue);
        }

        public override ushort ToUInt16()
        {
            return (ushort)shortValue;
        }

        public override short ToInt16()
        {
            return shortValue;
        }

        public override object GetValue()
        {
            return shortValue;
        }

        public override void SetValue(object value)
        {
            // Convert.ToInt16 rounds fractional numbers, throws OverflowException outside
            // -32768..32767, and turns null into 0.
            shortValue = Convert.ToInt16(value);
        }

        public override sbyte ToSByte()
        {
            return (sbyte)shortValue;
        }

        /// <summary>
        /// In an unchecked context only the low eight bits survive, e.g. 300 becomes 44.
        /// </summary>
        public override byte ToByte()
        {
            return (byte)shortValue;
        }

        public override int ToInt322()
        {
            return shortValue;
        }
    }

    /// <summary>
    /// Holds an unsigned 16-bit value; widening to int and uint is exact, while ToInt16 maps 40000
    /// to -25536 in an unchecked context.
    /// </summary>
    private sealed class UInt16Value : StackValue
    {
        private ushort ushortValue;

        public UInt16Value(ushort value)
        {
            ushortValue = value;
        }

        public override ushort ToUInt16()
        {
            return ushortValue;
        }

        public override void SetValue(object value)
        {
            // Convert.ToUInt16 throws OverflowException for negative input or input above 65535.
            ushortValue = Convert.ToUInt16(value);
        }

        public override int ToInt322()
        {
            return ushortValue;
        }

        public override uint ToUInt32()
        {
            return ushortValue;
        }

        public override object GetValue()
        {
            return ushortValue;
        }

        public override byte ToByte()
        {
            return (byte)ushortValue;
        }

        public override short ToInt16()
        {
            return (short)ushortValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)ushortValue;
        }

        public override StackValue Clone()
        {
            return new UInt16Value(ushortValue);
        }

        /// <summary>
        /// Zero-extends into an IntValue, so 65535 becomes 65535 rather than -1.
        /// </summary>
        public override ValueBase ToPrimitive()
        {
            return new IntValue(ToInt322());
        }
    }

    private sealed partial class BoolValue : StackValue
    {
        /// <summary>
        /// Reaches integer consumers only as 1 or 0 through ToInt322, which ToPrimitive also uses.
        /// </summary>
        private bool boolValue;

        public override StackValue Clone()
        {
            return new BoolValue(boolValue);
        }

        public override void SetValue(object value)
        {
            // Convert.ToBoolean treats any non-zero number as true, accepts only the strings True
            // and False ignoring case, and maps null to false.
            boolValue = Convert.ToBoolean(value);
        }

        public override ValueBase ToPrimitive()
        {
            return new IntValue(ToInt322());
        }

        public override int ToInt322()
        {
            return boolValue ? 1 : 0;
        }

        public override object GetValue()
        {
            return boolValue;
        }
    }

    private sealed partial class CharValue : StackValue
    {
        /// <summary>
        /// Holds a UTF-16 code unit; the numeric conversions use its code value, so 'A' gives 65.
        /// </summary>
        private char charValue;

        public override void SetValue(object value)
        {
            // Convert.ToChar accepts an integer in 0..65535 or a one-character string and throws
            // for bool and floating-point input.
            charValue = Convert.ToChar(value);
        }

        public override ValueBase ToPrimitive()
        {
            return new IntValue(ToInt322());
        }

        public override uint ToUInt32()
        {
            return charValue;
        }

        public override object GetValue()
        {
            return charValue;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)charValue;
        }

        public override short ToInt16()
        {
            return (short)charValue;
        }

        public override StackValue Clone()
        {
            return new CharValue(charValue);
        }

        public override int ToInt322()
        {
            return charValue;
        }

        public override Type GetValueType()
        {
            return typeof(char);
        }

        public override byte ToByte()
        {
            return (byte)charValue;
        }

        public override ushort ToUInt16()
        {
            return charValue;
        }
    }

    /// <summary>
    /// Holds an unsigned 8-bit value; every wider conversion zero-extends, and only ToSByte can
    /// change the number, e.g. 200 reads as -56.
    /// </summary>
    private sealed class ByteValue : StackValue
    {
        private byte byteValue;

        public ByteValue(byte value)
        {
            byteValue = value;
        }

        public override void SetValue(object value)
        {
            // Convert.ToByte throws OverflowException for values outside 0..255.
            byteValue = Convert.ToByte(value);
        }

        public override ushort ToUInt16()
        {
            return byteValue;
        }

        public override int ToInt322()
        {
            return byteValue;
        }

        public override byte ToByte()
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

        public override sbyte ToSByte()
        {
            return (sbyte)byteValue;
        }

        public override StackValue Clone()
        {
            return new ByteValue(byteValue);
        }

        public override ValueBase ToPrimitive()
        {
            return new IntValue(ToInt322());
        }

        public override short ToInt16()
        {
            return byteValue;
        }
    }

    private sealed partial class SByteValue : StackValue
    {
        /// <summary>
        /// Signed 8-bit value; ToInt16 and ToInt322 sign-extend, while the unsigned conversions
        /// reinterpret, so -1 yields 255, 65535 and 4294967295.
        /// </summary>
        private sbyte sbyteValue;

        public override void SetValue(object value)
        {
            // Convert.ToSByte throws OverflowException outside -128..127.
            sbyteValue = Convert.ToSByte(value);
        }

        public override ushort ToUInt16()
        {
            return (ushort)sbyteValue;
        }

        public override int ToInt322()
        {
            return sbyteValue;
        }

        public override object GetValue()
        {
            return sbyteValue;
        }

        public override uint ToUInt32()
        {
            return (uint)sbyteValue;
        }

        public override byte ToByte()
        {
            return (byte)sbyteValue;
        }

        public override StackValue Clone()
        {
            return new SByteValue(sbyteValue);
        }

        public override sbyte ToSByte()
        {
            return sbyteValue;
        }

        public override short ToInt16()
        {
            return sbyteValue;
        }

        public override ValueBase ToPrimitive()
        {
            return new IntValue(ToInt322());
        }
    }

    /// <summary>
    /// Unsigned 32-bit value; ToInt322, and therefore ToPrimitive, reinterpret the bits, so
    /// 4294967295 becomes an IntValue of -1 in an unchecked context.
    /// </summary>
    private sealed class UIntValue : StackValue
    {
        private uint uintValue;

        public UIntValue(uint value)
        {
            uintValue = value;
        }

        public override StackValue Clone()
        {
            return new UIntValue(uintValue);
        }

        public override object GetValue()
        {
            return uintValue;
        }

        public override byte ToByte()
        {
            return (byte)uintValue;
        }

        public override ushort ToUInt16()
        {
            return (ushort)uintValue;
        }

        public override uint ToUInt32()
        {
            return uintValue;
        }

        public override void SetValue(object value)
        {
            // Convert.ToUInt32 throws OverflowException for negative numbers.
            uintValue = Convert.ToUInt32(value);
        }

        public override sbyte ToSByte()
        {
            return (sbyte)uintValue;
        }

        public override int ToInt322()
        {
            return (int)uintValue;
        }

        public override ValueBase ToPrimitive()
        {
            return new IntValue(ToInt322());
        }

        public override short ToInt16()
        {
            return (short)uintValue;
        }
    }

    private sealed partial class ULongValue : StackValue
    {
        /// <summary>
        /// Unsigned 64-bit value; ToPrimitive goes through ToInt642, so values above
        /// 9223372036854775807 turn negative, e.g. 18446744073709551615 becomes -1.
        /// </summary>
        private ulong ulongValue;

        public override StackValue Clone()
        {
            return new ULongValue(ulongValue);
        }

        public override ushort ToUInt16()
        {
            return (ushort)ulongValue;
        }

        public override ulong ToUInt64()
        {
            return ulongValue;
        }

        public override Type GetValueType()
        {
            return typeof(ulong);
        }

        public override sbyte ToSByte()
        {
            return (sbyte)ulongValue;
        }

        public override byte ToByte()
        {
            return (byte)ulongValue;
        }

        public override long ToInt642()
        {
            return (long)ulongValue;
        }

        public override ValueBase ToPrimitive()
        {
            return new Int64Value(ToInt642());
        }

        public override uint ToUInt32()
        {
            return (uint)ulongValue;
        }

        public override short ToInt16()
        {
            return (short)ulongValue;
        }

        public override object GetValue()
        {
            return ulongValue;
        }

        public override void SetValue(object value)
        {
            ulongValue = Convert.ToUInt64(value);
        }

        /// <summary>
        /// Keeps only the low 32 bits, e.g. 4294967297 gives 1.
        /// </summary>
        public override int ToInt322()
        {
            return (int)ulongValue;
        }
    }

    private sealed partial class ExceptionValue : ValueBase
    {
        /// <summary>
        /// Any object or null; ToBoolean reports true whenever it is non-null, whatever its
        /// content.
        /// </summary>
        private object objectValue;

        public override object GetValue()
        {
            return objectValue;
        }

        /// <summary>
        /// Reports Object whatever is stored, even a boxed number.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        public override StackValue Clone()
        {
            return new ExceptionValue(objectValue);
        }

        public override void SetValue(object value)
        {
            objectValue = value;
        }

        /// <summary>
        /// Compares the two GetValue results by reference, not by Equals, so two separately boxed
        /// equal numbers count as different.
        /// </summary>
        public static StackValue CompareValues(StackValue left, StackValue right)
        {
            object leftValue = left.GetValue();
            object rightValue = right.GetValue();
            int result;
            // Traced: both null, or the same reference, gives 64; otherwise a non-null right gives
            // 8 whatever the left is; only a non-null left with a null right reaches 2.
            if (leftValue == rightValue)
            {
                result = 64;
            }
            else if (rightValue != null)
            {
                result = 8;
            }
            else
            {
                result = 2;
            }
            return new IntValue(result);
        }

        public override bool ToBoolean()
        {
            return objectValue != null;
        }
    }

    private sealed partial class PointerValue : ValueBase
    {
        /// <summary>
        /// Integer wrapper of the address in RawPointer, built by WrapPointer; every numeric
        /// conversion forwards to it.
        /// </summary>
        private StackValue Inner;
        /// <summary>
        /// Pointer type reported by GetValueType and reused when AddValues boxes a new address.
        /// </summary>
        private Type valueType;
        /// <summary>
        /// The boxed pointer object itself, handed out by GetValue; null makes ToBoolean false.
        /// </summary>
        private object RawPointer;

        public override object GetValue()
        {
            return RawPointer;
        }

        public override UIntPtr ToUIntPtr()
        {
            return Inner.ToUIntPtr();
        }

        public override IntPtr ToIntPtr()
        {
            return Inner.ToIntPtr();
        }

        public override ulong ToUInt64()
        {
            return Inner.ToUInt64();
        }

        public override StackValue Clone()
        {
            return new PointerValue(RawPointer, valueType);
        }

        public override object ConvertTo(Type type, bool flag)
        {
            return Inner.ConvertTo(type, flag);
        }

        public override void SetValue(object value)
        {
            RawPointer = value;
            // Inner is rebuilt together with RawPointer, otherwise the numeric conversions would
            // still report the previous address.
            Inner = WrapPointer(value);
        }

        public override short ToInt16()
        {
            return Inner.ToInt16();
        }

        private static unsafe StackValue WrapPointer(object value)
        {
            // Pointer.Unbox reads the address out of the boxed pointer; a null value becomes
            // address zero.
            IntPtr address = value != null ? new IntPtr(Pointer.Unbox(value)) : IntPtr.Zero;
            // A 4-byte process pointer gets an IntValue and an 8-byte one an Int64Value, so the
            // wrapper can hold the full address.
            if (IntPtr.Size == 4)
            {
                return new IntValue(address.ToInt32());
            }
            return new Int64Value(address.ToInt64());
        }

        public override double ToDouble()
        {
            return Inner.ToDouble();
        }

        /// <summary>
        /// Adds an integer offset to a pointer, reading both operands through their conversions and
        /// leaving them unchanged, then returns a new PointerValue.
        /// </summary>
        public static unsafe StackValue AddValues(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            // Whichever operand is a PointerValue supplies the pointer type, left first; if
            // neither is, the cast throws InvalidCastException.
            PointerValue pointer = left as PointerValue ?? (PointerValue)right;
            IntPtr address;
            // GetTypeCode reports UInt32 only for 4-byte pointers, so this branch adds in 32 bits
            // and the other in 64 bits.
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                int sum;
                if (isUnsigned)
                {
                    uint leftValue = left.ToUInt32();
                    uint rightValue = right.ToUInt32();
                    // With checkOverflow a sum past uint.MaxValue throws OverflowException;
                    // otherwise it wraps, e.g. 0xFFFFFFF0 plus 0x20 gives 0x10.
                    sum = (int)(checkOverflow ? checked(leftValue + rightValue) : leftValue + rightValue);
                }
                else
                {
                    int leftValue = left.ToInt322();
                    int rightValue = right.ToInt322();
                    // Signed addition lets a negative offset move the address down, e.g. 0x1000
                    // plus -16 gives 0xFF0.
                    sum = checkOverflow ? checked(leftValue + rightValue) : leftValue + rightValue;
                }
                address = new IntPtr(sum);
            }
            else
            {
                long sum;
                if (isUnsigned)
                {
                    ulong leftValue = left.ToUInt64();
                    ulong rightValue = right.ToUInt64();
                    // Same overflow rule at 64 bits; the cast to long only reinterprets the
                    // unsigned sum before it becomes an address.
                    sum = (long)(checkOverflow ? checked(leftValue + rightValue) : leftValue + rightValue);
                }
                else
                {
                    long leftValue = left.ToInt642();
                    long rightValue = right.ToInt642();
                    sum = checkOverflow ? checked(leftValue + rightValue) : leftValue + rightValue;
                }
                address = new IntPtr(sum);
            }
            // The sum is boxed as the source operand's pointer type, so the result keeps that type
            // for GetValueType and later additions.
            object boxed = Pointer.Box(address.ToPointer(), pointer.GetValueType());
            return new PointerValue(boxed, pointer.GetValueType());
        }

        public override long ToInt642()
        {
            return Inner.ToInt642();
        }

        public override TypeCode GetTypeCode()
        {
            // Pointers report an unsigned code of the process pointer width, which AddValues uses
            // to pick its arithmetic width.
            return IntPtr.Size == 4 ? TypeCode.UInt32 : TypeCode.UInt64;
        }

        public override sbyte ToSByte()
        {
            return Inner.ToSByte();
        }

        public override ushort ToUInt16()
        {
            return Inner.ToUInt16();
        }

        public override Type GetValueType()
        {
            return valueType;
        }

        public override byte ToByte()
        {
            return Inner.ToByte();
        }

        public override uint ToUInt32()
        {
            return Inner.ToUInt32();
        }

        public override int ToInt322()
        {
            return Inner.ToInt322();
        }

        /// <summary>
        /// True for any stored pointer object, and false only when RawPointer is null.
        /// </summary>
        public override bool ToBoolean()
        {
            return RawPointer != null;
        }
    }
}
