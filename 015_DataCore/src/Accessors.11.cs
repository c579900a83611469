/*
 * Wraps single values of char, byte, sbyte, uint, ulong, arbitrary objects and unmanaged pointers
 * behind one accessor interface, so callers can read any of them as any integer width, box it,
 * replace it or clone it. Each numeric wrapper keeps one field that SetRawValue overwrites through
 * Convert, and the To* methods derive every other width from that field by casting. AsEmpty
 * promotes the value to a wider accessor. The object wrapper adds a reference-identity comparison.
 * The pointer wrapper keeps a boxed Pointer and an integer accessor holding its address, and
 * implements pointer add and subtract by doing integer math on addresses.
 */
using System;
using System.Reflection;

public partial class Accessors
{
    private sealed class CharValue : IValueAccessor
    {
        /// <summary>
        /// The only state; every conversion below is computed from it on each call, so SetRawValue
        /// is the only way to change what they return.
        /// </summary>
        private char charValue;
        public CharValue(char value)
        {
            charValue = value;
        }
        public override ushort ToUInt16() => charValue;
        public override int ToInt322() => charValue;
        public override uint ToUInt32() => charValue;
        public override Type GetValueType() => typeof(char);
        public override short ToInt16() => (short)charValue;
        public override object GetRawValue() => charValue;
        public override IValueAccessor Copy() => new CharValue(charValue);
        public override byte ToByte() => (byte)charValue;
        /// <summary>
        /// Promotes to an Int32Value holding the char's code, so 'A' yields an accessor holding 65.
        /// </summary>
        public override AccessorBase AsEmpty() => new Int32Value(ToInt322());
        public override sbyte ToSByte() => (sbyte)charValue;
        public override void SetRawValue(object value)
        {
            // Unlike the To* casts, Convert.ToChar throws OverflowException for a numeric value
            // outside 0..65535 instead of truncating.
            charValue = Convert.ToChar(value);
        }
    }

    private sealed class ByteValue : IValueAccessor
    {
        private byte byteValue;
        public ByteValue(byte value)
        {
            byteValue = value;
        }
        public override sbyte ToSByte() => (sbyte)byteValue;
        public override void SetRawValue(object value)
        {
            // Convert.ToByte rejects values outside 0..255 with OverflowException, so a stored
            // byte is always in range.
            byteValue = Convert.ToByte(value);
        }
        public override ushort ToUInt16() => byteValue;
        public override int ToInt322() => byteValue;
        public override short ToInt16() => byteValue;
        public override IValueAccessor Copy() => new ByteValue(byteValue);
        public override Type GetValueType() => typeof(byte);
        public override object GetRawValue() => byteValue;
        public override AccessorBase AsEmpty() => new Int32Value(ToInt322());
        public override byte ToByte() => byteValue;
        public override uint ToUInt32() => byteValue;
    }

    private sealed partial class SByteValue : IValueAccessor
    {
        private sbyte sbyteValue;
        /// <summary>
        /// Sign-extends in an unchecked context: -1 becomes 0xFFFFFFFF here and 65535 through
        /// ToUInt16, while ToByte gives 255.
        /// </summary>
        public override uint ToUInt32() => (uint)sbyteValue;
        public override Type GetValueType() => typeof(sbyte);
        public override short ToInt16() => sbyteValue;
        public override object GetRawValue() => sbyteValue;
        public override ushort ToUInt16() => (ushort)sbyteValue;
        public override int ToInt322() => sbyteValue;
        public override byte ToByte() => (byte)sbyteValue;
        public override AccessorBase AsEmpty() => new Int32Value(ToInt322());
        public override IValueAccessor Copy() => new SByteValue(sbyteValue);
        public override sbyte ToSByte() => sbyteValue;
        public override void SetRawValue(object value)
        {
            sbyteValue = Convert.ToSByte(value);
        }
    }

    private sealed partial class UInt32Value : IValueAccessor
    {
        private uint uintValue;
        /// <summary>
        /// Reinterprets the bits in an unchecked context, so 0x80000000 reads back as int.MinValue
        /// and also becomes a negative Int32Value through AsEmpty.
        /// </summary>
        public override int ToInt322() => (int)uintValue;
        public override sbyte ToSByte() => (sbyte)uintValue;
        public override byte ToByte() => (byte)uintValue;
        public override object GetRawValue() => uintValue;
        public override ushort ToUInt16() => (ushort)uintValue;
        public override AccessorBase AsEmpty() => new Int32Value(ToInt322());
        public override uint ToUInt32() => uintValue;
        public override void SetRawValue(object value)
        {
            uintValue = Convert.ToUInt32(value);
        }
        public override IValueAccessor Copy() => new UInt32Value(uintValue);
        public override short ToInt16() => (short)uintValue;
    }

    private sealed class UInt64Value : IValueAccessor
    {
        private ulong ulongValue;
        public UInt64Value(ulong value)
        {
            ulongValue = value;
        }
        public override IValueAccessor Copy() => new UInt64Value(ulongValue);
        /// <summary>
        /// Reinterprets the bits, so values above long.MaxValue read back negative, and AsEmpty
        /// carries that negative number into the Int64Accessor.
        /// </summary>
        public override long ToInt642() => (long)ulongValue;
        public override short ToInt16() => (short)ulongValue;
        public override AccessorBase AsEmpty() => new Int64Accessor(ToInt642());
        public override int ToInt322() => (int)ulongValue;
        public override byte ToByte() => (byte)ulongValue;
        public override void SetRawValue(object value)
        {
            ulongValue = Convert.ToUInt64(value);
        }
        public override object GetRawValue() => ulongValue;
        public override ulong ToUInt64() => ulongValue;
        public override uint ToUInt32() => (uint)ulongValue;
        public override ushort ToUInt16() => (ushort)ulongValue;
        public override sbyte ToSByte() => (sbyte)ulongValue;
        public override Type GetValueType() => typeof(ulong);
    }

    private sealed class ExceptionValue : AccessorBase
    {
        private object objectValue;
        public ExceptionValue(object value)
        {
            objectValue = value;
        }
        public override object GetRawValue() => objectValue;
        /// <summary>
        /// Truthiness is just non-null, whatever the object holds.
        /// </summary>
        public override bool ToBoolean() => objectValue != null;
        public override TypeCode GetTypeCode() => TypeCode.Object;
        public override Type GetValueType() => typeof(object);

        /// <summary>
        /// Compares by reference, not by Equals, and encodes the outcome as 32 for the same
        /// reference or both null, 16 when they differ and right is non-null, and 64 when only
        /// right is null. Two separately boxed ints of 5 are different references and so give 16.
        /// </summary>
        public static IValueAccessor CompareObjects(IValueAccessor left, IValueAccessor right)
        {
            object leftValue = left.GetRawValue();
            object rightValue = right.GetRawValue();
            int result;
            if (leftValue == rightValue)
            {
                result = 32;
            }
            else if (rightValue != null)
            {
                result = 16;
            }
            else
            {
                result = 64;
            }
            return new Int32Value(result);
        }

        public override void SetRawValue(object value)
        {
            objectValue = value;
        }
        public override IValueAccessor Copy() => new ExceptionValue(objectValue);
    }

    private sealed partial class BranchFactory : AccessorBase
    {
        private Type TargetType;
        /// <summary>
        /// Integer view of the pointer's address, rebuilt by SetRawValue; every numeric To*
        /// delegates to it.
        /// </summary>
        private IValueAccessor inner;
        /// <summary>
        /// Holds a boxed System.Reflection.Pointer, or null.
        /// </summary>
        private object rawValue;

        /// <summary>
        /// False both for a null box and for a box holding the zero address.
        /// </summary>
        public override unsafe bool ToBoolean() => rawValue != null && Pointer.Unbox(rawValue) != null;

        public static unsafe IValueAccessor AddPointers(IValueAccessor left, IValueAccessor right, bool checkOverflow, bool unsignedMath)
        {
            // Uses the left operand if it is a pointer, else casts the right one, which throws
            // InvalidCastException when neither is. Its type code picks 32-bit or 64-bit math, and
            // its pointer type is reused for the result.
            BranchFactory pointer = left as BranchFactory ?? (BranchFactory)right;
            IntPtr address;
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                int sum;
                if (unsignedMath)
                {
                    uint a = left.ToUInt32();
                    uint b = right.ToUInt32();
                    // Adds as uint, then reinterprets as int for IntPtr. With checkOverflow,
                    // 0xFFFFFFFF + 1 throws OverflowException; without it the sum wraps to 0.
                    sum = unchecked((int)(checkOverflow ? checked(a + b) : unchecked(a + b)));
                }
                else
                {
                    int a = left.ToInt322();
                    int b = right.ToInt322();
                    // Signed path: int.MaxValue + 1 throws when checked and becomes int.MinValue
                    // otherwise.
                    sum = checkOverflow ? checked(a + b) : unchecked(a + b);
                }
                address = new IntPtr(sum);
            }
            else
            {
                long sum;
                if (unsignedMath)
                {
                    ulong a = left.ToUInt64();
                    ulong b = right.ToUInt64();
                    sum = unchecked((long)(checkOverflow ? checked(a + b) : unchecked(a + b)));
                }
                else
                {
                    long a = left.ToInt642();
                    long b = right.ToInt642();
                    sum = checkOverflow ? checked(a + b) : unchecked(a + b);
                }
                // new IntPtr(long) throws OverflowException in a 32-bit process when the sum does
                // not fit in 32 bits.
                address = new IntPtr(sum);
            }
            Type type = pointer.GetValueType();
            // Pointer.Box needs a pointer type, so the result keeps the operand's pointer type
            // over the new address.
            return new BranchFactory(Pointer.Box(address.ToPointer(), type), type);
        }

        public override Type GetValueType() => TargetType;

        public override void SetRawValue(object value)
        {
            // Both fields are set together; without rebuilding inner, the numeric conversions
            // would keep reporting the previous address.
            rawValue = value;
            inner = FromPointer(value);
        }

        public override unsafe void* ToPointer2() => Pointer.Unbox(rawValue);
        public override int ToInt322() => inner.ToInt322();

        public static unsafe IValueAccessor SubtractPointers(IValueAccessor left, IValueAccessor right, bool checkOverflow, bool unsignedMath)
        {
            BranchFactory pointer = left as BranchFactory ?? (BranchFactory)right;
            IntPtr address;
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                int difference;
                if (unsignedMath)
                {
                    uint a = left.ToUInt32();
                    uint b = right.ToUInt32();
                    // Unsigned subtraction: 0x10 - 0x20 throws OverflowException when checked and
                    // gives 0xFFFFFFF0, read as -16, when not.
                    difference = unchecked((int)(checkOverflow ? checked(a - b) : unchecked(a - b)));
                }
                else
                {
                    int a = left.ToInt322();
                    int b = right.ToInt322();
                    difference = checkOverflow ? checked(a - b) : unchecked(a - b);
                }
                address = new IntPtr(difference);
            }
            else
            {
                long difference;
                if (unsignedMath)
                {
                    ulong a = left.ToUInt64();
                    ulong b = right.ToUInt64();
                    difference = unchecked((long)(checkOverflow ? checked(a - b) : unchecked(a - b)));
                }
                else
                {
                    long a = left.ToInt642();
                    long b = right.ToInt642();
                    difference = checkOverflow ? checked(a - b) : unchecked(a - b);
                }
                address = new IntPtr(difference);
            }
            Type type = pointer.GetValueType();
            return new BranchFactory(Pointer.Box(address.ToPointer(), type), type);
        }

        public override object GetRawValue() => rawValue;
        public override uint ToUInt32() => inner.ToUInt32();
        public override float ToSingle() => inner.ToSingle();
        public override short ToInt16() => inner.ToInt16();
        public override sbyte ToSByte() => inner.ToSByte();
        public override object ConvertTo(Type type, bool flag) => inner.ConvertTo(type, flag);
        public override UIntPtr ToNativeUInt() => inner.ToNativeUInt();

        private static unsafe IValueAccessor FromPointer(object value)
        {
            // A null box maps to address zero, so a pointer wrapper with no value still converts
            // to 0.
            IntPtr address = value != null ? new IntPtr(Pointer.Unbox(value)) : IntPtr.Zero;
            // Pointer width follows the running process, so a 4-byte IntPtr gets a 32-bit accessor
            // and anything else a 64-bit one.
            if (IntPtr.Size == 4)
            {
                return new Int32Value(address.ToInt32());
            }
            return new Int64Accessor(address.ToInt64());
        }

        public override byte ToByte() => inner.ToByte();
        public override ulong ToUInt64() => inner.ToUInt64();
        /// <summary>
        /// Passes the same boxed pointer and target type to the constructor, so the copy refers to
        /// the same address.
        /// </summary>
        public override IValueAccessor Copy() => new BranchFactory(rawValue, TargetType);
        public override double ToDouble() => inner.ToDouble();
        public override long ToInt642() => inner.ToInt642();
    }
}
