/*
 * Holds the value kinds that a method-body evaluator keeps on its stack: a double, a string, a
 * general object, a pointer, and the small, boolean, character and unsigned integer kinds. Each
 * kind answers the shared StackValue members: the To... conversions, CopyValue, GetRawValue and
 * SetRawValue. Integer kinds widen to an IntValue, or a LongValue for the 64-bit unsigned kind,
 * through AsNumeric, so arithmetic can work at one width. The static helpers take two operands and
 * return a new StackValue without changing either operand. SetRawValue parses with Convert, which
 * throws when the input is out of range, while the integer narrowing casts drop high bits instead.
 */
using System;
using System.Reflection;

public partial class MethodBodyDecoder
{
    private sealed partial class DoubleValue : AccessorBase
    {
        /// <summary>
        /// Works in double arithmetic whatever the operand kinds are, so it never throws on a zero
        /// divisor: 1.0/0.0 gives +Infinity and 0.0/0.0 gives NaN, both kept in the result.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool unsigned)
        {
            StackValue dividend;
            if (unsigned)
            {
                dividend = left.ToUnsigned();
            }
            else
            {
                dividend = left;
            }
            double numerator = dividend.ToDouble();
            StackValue divisor;
            if (!unsigned)
            {
                divisor = right;
            }
            else
            {
                divisor = right.ToUnsigned();
            }
            double denominator = divisor.ToDouble();
            return new DoubleValue(numerator / denominator);
        }

        /// <summary>
        /// Adds the operands as doubles after the same optional ToUnsigned step that Divide uses. A
        /// sum past double range becomes an infinity rather than an exception.
        /// </summary>
        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            StackValue first;
            if (unsigned)
            {
                first = left.ToUnsigned();
            }
            else
            {
                first = left;
            }
            double augend = first.ToDouble();
            StackValue second;
            if (!unsigned)
            {
                second = right;
            }
            else
            {
                second = right.ToUnsigned();
            }
            double addend = second.ToDouble();
            return new DoubleValue(augend + addend);
        }

        /// <summary>
        /// The unchecked casts from double in ToByte, ToInt322, ToUInt16, ToInt64, ToUInt32 and
        /// ToInt16 give a result that C# leaves unspecified when the value is NaN or out of range.
        /// ConvertTo is the checked path.
        /// </summary>
        public override byte ToByte()
        {
            return (byte)doubleValue;
        }

        public override int ToInt322()
        {
            return (int)doubleValue;
        }

        public override ushort ToUInt16()
        {
            return (ushort)doubleValue;
        }

        /// <summary>
        /// Converts to the requested type with checked casts. NaN, infinities and out-of-range
        /// values throw OverflowException, and a fraction is cut toward zero, so 3.9 gives 3 and
        /// -3.9 gives -3.
        /// </summary>
        public override object ConvertTo(Type type, bool unsigned)
        {
            // Native-sized integer targets are tested first because Type.GetTypeCode reports
            // TypeCode.Object for IntPtr and UIntPtr, so the switch could not reach them.
            if (type == typeof(IntPtr))
            {
                return new IntPtr(checked((long)doubleValue));
            }
            if (type == typeof(UIntPtr))
            {
                return new UIntPtr(checked((ulong)doubleValue));
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                    sbyte sbyteResult;
                    // With unsigned set, the value must first fit a uint and then fit an sbyte:
                    // -1.0 throws at the uint step, 200.0 passes as 200u and then throws at the
                    // sbyte step, and 5.0 gives 5.
                    if (!unsigned)
                    {
                        sbyteResult = checked((sbyte)doubleValue);
                    }
                    else
                    {
                        uint unsignedValue = checked((uint)doubleValue);
                        sbyteResult = checked((sbyte)unsignedValue);
                    }
                    return sbyteResult;

                case TypeCode.Byte:
                    return checked((byte)doubleValue);

                case TypeCode.Int16:
                    short shortResult;
                    // Follows the same two-step rule as SByte, so a negative value with unsigned
                    // set throws even when it would fit a short.
                    if (!unsigned)
                    {
                        shortResult = checked((short)doubleValue);
                    }
                    else
                    {
                        uint unsignedValue = checked((uint)doubleValue);
                        shortResult = checked((short)unsignedValue);
                    }
                    return shortResult;

                case TypeCode.UInt16:
                    return checked((ushort)doubleValue);

                case TypeCode.Int32:
                    return checked((int)doubleValue);

                case TypeCode.UInt32:
                    return checked((uint)doubleValue);

                case TypeCode.Int64:
                    return checked((long)doubleValue);

                case TypeCode.UInt64:
                    return checked((ulong)doubleValue);

                case TypeCode.Double:
                    return doubleValue;

                // Any type not listed above, including float and decimal, throws
                // ArgumentException.
                default:
                    throw new ArgumentException();
            }
        }

        public override IntPtr ToIntPtr()
        {
            long address;
            // On a 4-byte process the value is cut to an int first, so the address stays inside 32
            // bits before it widens to long for the IntPtr constructor.
            if (IntPtr.Size != 4)
            {
                address = (long)doubleValue;
            }
            else
            {
                address = (int)doubleValue;
            }
            return new IntPtr(address);
        }

        public override long ToInt642()
        {
            return (long)doubleValue;
        }

        public override uint ToUInt32()
        {
            return (uint)doubleValue;
        }

        public override short ToInt16()
        {
            return (short)doubleValue;
        }

        public DoubleValue(double value)
        {
            doubleValue = value;
        }
    }

    private sealed partial class StringOperand : AccessorBase
    {
        /// <summary>
        /// Holds null or the text last set. There is no other state, so ToString, GetRawValue and
        /// ToBoolean all read this field.
        /// </summary>
        private string text;

        public override object GetRawValue()
        {
            return text;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        public override string ToString()
        {
            return text;
        }

        public override bool ToBoolean()
        {
            // Truth depends only on the reference, so an empty string counts as true and only null
            // counts as false.
            return text != null;
        }

        public override void SetRawValue(object value)
        {
            string converted;
            // Null is stored as null, because Convert.ToString would turn it into a non-null
            // string and change what ToBoolean reports.
            if (value == null)
            {
                converted = null;
            }
            else
            {
                converted = Convert.ToString(value);
            }
            text = converted;
        }

        public override StackValue CopyValue()
        {
            // The copy shares the string reference. SetRawValue replaces the field rather than
            // editing the string, so a later set on either copy does not reach the other.
            return new StringOperand(text);
        }
    }

    private sealed class ShortItem : StackValue
    {
        /// <summary>
        /// The ToSByte, ToByte and ToUInt16 casts below keep the low bits: 300 gives 44 from ToByte
        /// and from ToSByte, and -1 gives 65535 from ToUInt16.
        /// </summary>
        private short shortNumber;

        public override sbyte ToSByte()
        {
            return (sbyte)shortNumber;
        }

        public override short ToInt16()
        {
            return shortNumber;
        }

        public override byte ToByte()
        {
            return (byte)shortNumber;
        }

        public override ushort ToUInt16()
        {
            return (ushort)shortNumber;
        }

        public override object GetRawValue()
        {
            return shortNumber;
        }

        public override void SetRawValue(object value)
        {
            // Convert.ToInt16 checks range, so a value such as 40000 throws OverflowException
            // here, while the casts above wrap.
            shortNumber = Convert.ToInt16(value);
        }

        public override AccessorBase AsNumeric()
        {
            // Sign-extends into an IntValue, so -5 stays -5 at int width.
            return new IntValue(ToInt322());
        }

        public override uint ToUInt32()
        {
            // Sign-extends and then reinterprets the bits, so -1 becomes 4294967295.
            return (uint)shortNumber;
        }

        public override StackValue CopyValue()
        {
            return new ShortItem(shortNumber);
        }

        public override int ToInt322()
        {
            return shortNumber;
        }

        public ShortItem(short value)
        {
            shortNumber = value;
        }
    }

    private sealed class UShortItem : StackValue
    {
        /// <summary>
        /// Widening reads such as ToUInt32 and ToInt322 zero-extend, and ToInt16 reinterprets the
        /// bits: 65535 gives -1 from ToInt16 but 65535 from ToInt322 and AsNumeric.
        /// </summary>
        private ushort ushortNumber;

        public override short ToInt16()
        {
            return (short)ushortNumber;
        }

        public override AccessorBase AsNumeric()
        {
            return new IntValue(ToInt322());
        }

        public override Type GetValueType()
        {
            return typeof(ushort);
        }

        public override sbyte ToSByte()
        {
            // Keeps only the low byte: 0x1280 gives sbyte 0x80, which is -128.
            return (sbyte)ushortNumber;
        }

        public override StackValue CopyValue()
        {
            return new UShortItem(ushortNumber);
        }

        public override uint ToUInt32()
        {
            return ushortNumber;
        }

        public override byte ToByte()
        {
            return (byte)ushortNumber;
        }

        public override object GetRawValue()
        {
            return ushortNumber;
        }

        public override void SetRawValue(object value)
        {
            // Convert.ToUInt16 throws OverflowException for negative input or input above 65535.
            ushortNumber = Convert.ToUInt16(value);
        }

        public override ushort ToUInt16()
        {
            return ushortNumber;
        }

        public override int ToInt322()
        {
            return ushortNumber;
        }

        public UShortItem(ushort value)
        {
            ushortNumber = value;
        }
    }

    private sealed partial class BoolItem : StackValue
    {
        /// <summary>
        /// Has no narrowing overrides in this class. As a number it is 1 when true and 0 when
        /// false, and AsNumeric uses that form.
        /// </summary>
        private bool flag;

        public override object GetRawValue()
        {
            return flag;
        }

        public override AccessorBase AsNumeric()
        {
            return new IntValue(ToInt322());
        }

        public override Type GetValueType()
        {
            return typeof(bool);
        }

        public override int ToInt322()
        {
            if (!flag)
            {
                return 0;
            }
            return 1;
        }

        public override void SetRawValue(object value)
        {
            // Convert.ToBoolean accepts numbers, where any nonzero value is true, and the strings
            // "True" and "False" in any case. Other strings throw FormatException.
            flag = Convert.ToBoolean(value);
        }

        public override StackValue CopyValue()
        {
            return new BoolItem(flag);
        }
    }

    private sealed partial class CharItem : StackValue
    {
        private char charCode;

        public override int ToInt322()
        {
            return charCode;
        }

        public override short ToInt16()
        {
            return (short)charCode;
        }

        public override void SetRawValue(object value)
        {
            // Convert.ToChar throws for a string whose length is not one, and for numbers outside
            // 0 to 65535.
            charCode = Convert.ToChar(value);
        }

        public override ushort ToUInt16()
        {
            return charCode;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)charCode;
        }

        public override byte ToByte()
        {
            return (byte)charCode;
        }

        public override AccessorBase AsNumeric()
        {
            return new IntValue(ToInt322());
        }

        public override uint ToUInt32()
        {
            return charCode;
        }

        public override StackValue CopyValue()
        {
            return new CharItem(charCode);
        }

        public override object GetRawValue()
        {
            return charCode;
        }
    }

    private sealed class ByteItem : StackValue
    {
        /// <summary>
        /// Every widening read here zero-extends, so 200 stays 200 from ToInt16, ToInt322 and
        /// ToUInt32. Only ToSByte changes the value: 200 gives -56.
        /// </summary>
        private byte byteNumber;

        public override int ToInt322()
        {
            return byteNumber;
        }

        public override ushort ToUInt16()
        {
            return byteNumber;
        }

        public override uint ToUInt32()
        {
            return byteNumber;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)byteNumber;
        }

        public override short ToInt16()
        {
            return byteNumber;
        }

        public override byte ToByte()
        {
            return byteNumber;
        }

        public override AccessorBase AsNumeric()
        {
            return new IntValue(ToInt322());
        }

        public override Type GetValueType()
        {
            return typeof(byte);
        }

        public override void SetRawValue(object value)
        {
            // Convert.ToByte throws OverflowException outside 0 to 255, so SetRawValue cannot
            // store a wrapped value.
            byteNumber = Convert.ToByte(value);
        }

        public override StackValue CopyValue()
        {
            return new ByteItem(byteNumber);
        }

        public override object GetRawValue()
        {
            return byteNumber;
        }

        public ByteItem(byte value)
        {
            byteNumber = value;
        }
    }

    private sealed partial class SByteItem : StackValue
    {
        /// <summary>
        /// Signed widening keeps the sign, so -1 stays -1 from ToInt16 and ToInt322. The unsigned
        /// reads sign-extend and then reinterpret: -1 gives 255 from ToByte, 65535 from ToUInt16
        /// and 4294967295 from ToUInt32.
        /// </summary>
        private sbyte sbyteNumber;

        public override short ToInt16()
        {
            return sbyteNumber;
        }

        public override sbyte ToSByte()
        {
            return sbyteNumber;
        }

        public override StackValue CopyValue()
        {
            return new SByteItem(sbyteNumber);
        }

        public override ushort ToUInt16()
        {
            return (ushort)sbyteNumber;
        }

        public override byte ToByte()
        {
            return (byte)sbyteNumber;
        }

        public override uint ToUInt32()
        {
            return (uint)sbyteNumber;
        }

        public override object GetRawValue()
        {
            return sbyteNumber;
        }

        public override int ToInt322()
        {
            return sbyteNumber;
        }

        public override AccessorBase AsNumeric()
        {
            // Sign-extends, so an sbyte of -128 becomes IntValue -128 and not 128.
            return new IntValue(ToInt322());
        }

        public override void SetRawValue(object value)
        {
            sbyteNumber = Convert.ToSByte(value);
        }
    }

    private sealed class UInt32StackValue : StackValue
    {
        /// <summary>
        /// Values above int.MaxValue change sign when read as int: 0xFFFFFFFF gives -1 from
        /// ToInt322. AsNumeric uses that read, so its IntValue carries the sign-changed number.
        /// </summary>
        private uint uintNumber;

        public override sbyte ToSByte()
        {
            // Keeps the low byte: 0x1FF gives -1 from ToSByte and 255 from ToByte.
            return (sbyte)uintNumber;
        }

        public override byte ToByte()
        {
            return (byte)uintNumber;
        }

        public override ushort ToUInt16()
        {
            return (ushort)uintNumber;
        }

        public override StackValue CopyValue()
        {
            return new UInt32StackValue(uintNumber);
        }

        public override int ToInt322()
        {
            return (int)uintNumber;
        }

        public override object GetRawValue()
        {
            return uintNumber;
        }

        public override short ToInt16()
        {
            return (short)uintNumber;
        }

        public override void SetRawValue(object value)
        {
            // Convert.ToUInt32 throws OverflowException for negative input and for input past
            // uint.MaxValue.
            uintNumber = Convert.ToUInt32(value);
        }

        public override uint ToUInt32()
        {
            return uintNumber;
        }

        public override AccessorBase AsNumeric()
        {
            return new IntValue(ToInt322());
        }

        public override Type GetValueType()
        {
            return typeof(uint);
        }

        public UInt32StackValue(uint value)
        {
            uintNumber = value;
        }
    }

    private sealed partial class UInt64StackValue : StackValue
    {
        /// <summary>
        /// Every cast below keeps low bits without a range check: 0x1_0000_0005 gives 5 from
        /// ToUInt32 and ToInt322, and ulong.MaxValue gives -1 from ToInt642.
        /// </summary>
        private ulong ulongNumber;

        public override short ToInt16()
        {
            return (short)ulongNumber;
        }

        public override object GetRawValue()
        {
            return ulongNumber;
        }

        public override StackValue CopyValue()
        {
            return new UInt64StackValue(ulongNumber);
        }

        public override sbyte ToSByte()
        {
            return (sbyte)ulongNumber;
        }

        public override byte ToByte()
        {
            return (byte)ulongNumber;
        }

        public override uint ToUInt32()
        {
            return (uint)ulongNumber;
        }

        public override ulong ToUInt64()
        {
            return ulongNumber;
        }

        public override void SetRawValue(object value)
        {
            ulongNumber = Convert.ToUInt64(value);
        }

        public override int ToInt322()
        {
            return (int)ulongNumber;
        }

        public override AccessorBase AsNumeric()
        {
            // This is the only integer kind here that widens to LongValue, because its values need
            // 64 bits. It goes through ToInt642, so values at or above 2^63 become negative longs.
            return new LongValue(ToInt642());
        }

        public override ushort ToUInt16()
        {
            return (ushort)ulongNumber;
        }

        public override long ToInt642()
        {
            return (long)ulongNumber;
        }
    }

    private sealed class ObjectValue : AccessorBase
    {
        /// <summary>
        /// May hold any object or null. GetRawValue and SetRawValue pass it through unchanged.
        /// </summary>
        private object payload;

        public override StackValue CopyValue()
        {
            // The copy shares the same payload reference, so changes made inside a mutable payload
            // show through both copies.
            return new ObjectValue(payload);
        }

        public override void SetRawValue(object value)
        {
            payload = value;
        }

        public override object GetRawValue()
        {
            return payload;
        }

        /// <summary>
        /// Returns an IntValue code chosen from three cases: 2 when both raw values are the same
        /// reference, including both null; otherwise 32 when the right value is non-null; otherwise
        /// 16.
        /// </summary>
        public static StackValue CompareObjects(StackValue left, StackValue right)
        {
            object first = left.GetRawValue();
            object second = right.GetRawValue();
            int result;
            // The operands are typed object, so == compares references: two separately boxed ints
            // that both hold 7 do not match here and give 32.
            if (first == second)
            {
                result = 2;
            }
            else if (second != null)
            {
                result = 32;
            }
            else
            {
                result = 16;
            }
            return new IntValue(result);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        public override bool ToBoolean()
        {
            return payload != null;
        }

        public ObjectValue(object value)
        {
            payload = value;
        }
    }

    private sealed partial class PointerAccessor : AccessorBase
    {
        /// <summary>
        /// Keeps the Type passed at construction so CopyValue can rebuild the accessor.
        /// </summary>
        private Type pointerType;
        /// <summary>
        /// Holds the address as a plain integer value, refreshed on each SetRawValue. The numeric
        /// reads below delegate to it.
        /// </summary>
        private StackValue inner;
        /// <summary>
        /// Holds the boxed pointer object itself. ToPointer2 unboxes it, CopyValue shares it, and
        /// ToBoolean tests it for null.
        /// </summary>
        private object boxed;

        public override IntPtr ToIntPtr()
        {
            return inner.ToIntPtr();
        }

        public override StackValue CopyValue()
        {
            // Passes the same boxed pointer object to the new accessor, so the copy starts at the
            // same address.
            return new PointerAccessor(boxed, pointerType);
        }

        public override unsafe void* ToPointer2()
        {
            return Pointer.Unbox(boxed);
        }

        public override void SetRawValue(object value)
        {
            boxed = value;
            // Rebuilds inner from the new boxed value, so ToInt642, ToUInt32, ToIntPtr and the
            // other delegating reads match the latest address.
            inner = FromPointer(value);
        }

        public override double ToDouble()
        {
            return inner.ToDouble();
        }

        public override UIntPtr ToNUInt()
        {
            return inner.ToNUInt();
        }

        public override float ToSingle()
        {
            return inner.ToSingle();
        }

        /// <summary>
        /// Turns a boxed pointer into an integer stack value sized to the process: an IntValue when
        /// IntPtr.Size is 4, otherwise a LongValue. A null box becomes address zero.
        /// </summary>
        private static unsafe StackValue FromPointer(object value)
        {
            IntPtr address;
            if (value == null)
            {
                address = IntPtr.Zero;
            }
            else
            {
                // Pointer.Unbox expects a System.Reflection.Pointer box and throws
                // ArgumentException for any other object.
                address = new IntPtr(Pointer.Unbox(value));
            }
            if (IntPtr.Size == 4)
            {
                return new IntValue(address.ToInt32());
            }
            return new LongValue(address.ToInt64());
        }

        public override long ToInt642()
        {
            return inner.ToInt642();
        }

        /// <summary>
        /// Either operand may be the pointer. The left one is used when it is a PointerAccessor;
        /// otherwise the right one is cast to PointerAccessor, and that cast throws
        /// InvalidCastException when it is not.
        /// </summary>
        public static unsafe StackValue AddPointers(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
        {
            PointerAccessor pointer = left as PointerAccessor;
            if (pointer == null)
            {
                pointer = (PointerAccessor)right;
            }

            IntPtr address;
            // Chooses 32-bit arithmetic when the pointer reports TypeCode.UInt32, and 64-bit
            // arithmetic for any other type code.
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                int sum;
                if (unsigned)
                {
                    uint first = left.ToUInt32();
                    uint second = right.ToUInt32();
                    uint unsignedSum;
                    // Unsigned 32-bit example: 0xFFFFFFF0 + 0x20 wraps to 0x10 when checkOverflow
                    // is false, and throws OverflowException when it is true.
                    if (!checkOverflow)
                    {
                        unsignedSum = first + second;
                    }
                    else
                    {
                        unsignedSum = checked(first + second);
                    }
                    // Reinterprets the unsigned sum as int so the IntPtr(int) constructor can take
                    // it. Outside a checked context, 0x80000000 becomes int.MinValue.
                    sum = (int)unsignedSum;
                }
                else
                {
                    int first = left.ToInt322();
                    int second = right.ToInt322();
                    if (!checkOverflow)
                    {
                        sum = first + second;
                    }
                    else
                    {
                        sum = checked(first + second);
                    }
                }
                address = new IntPtr(sum);
            }
            else
            {
                long sum;
                if (unsigned)
                {
                    ulong first = left.ToUInt64();
                    ulong second = right.ToUInt64();
                    ulong unsignedSum;
                    if (!checkOverflow)
                    {
                        unsignedSum = first + second;
                    }
                    else
                    {
                        unsignedSum = checked(first + second);
                    }
                    // Reinterprets the ulong sum as long so IntPtr(long) can take it. On a 4-byte
                    // process the IntPtr(long) constructor throws OverflowException when the value
                    // does not fit 32 bits.
                    sum = (long)unsignedSum;
                }
                else
                {
                    long first = left.ToInt642();
                    long second = right.ToInt642();
                    if (!checkOverflow)
                    {
                        sum = first + second;
                    }
                    else
                    {
                        sum = checked(first + second);
                    }
                }
                address = new IntPtr(sum);
            }

            void* target = address.ToPointer();
            // Reboxes the computed address as a pointer of the original pointer's value type. The
            // result is a new accessor, so neither operand changes.
            object boxedPointer = Pointer.Box(target, pointer.GetValueType());
            return new PointerAccessor(boxedPointer, pointer.GetValueType());
        }

        public override short ToInt16()
        {
            return inner.ToInt16();
        }

        public override bool ToBoolean()
        {
            // Tests only whether a box is held: a box that holds address zero still counts as
            // true.
            return boxed != null;
        }

        public override uint ToUInt32()
        {
            return inner.ToUInt32();
        }
    }
}
