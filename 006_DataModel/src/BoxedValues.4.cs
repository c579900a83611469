/*
 * Supplies the byte, sbyte, uint and ulong stack value wrappers, an object-holding numeric value
 * and a pointer-holding numeric value. Each integer wrapper keeps one raw field, returns it boxed
 * through ToObject, reloads it from any object through AssignObject, and answers the typed
 * accessors with plain casts that truncate or reinterpret bits. ToNumeric lifts each of the four
 * integer wrappers to an Int32Value or Int64Value so later arithmetic runs on wider types. Pointer
 * addition, subtraction and comparison take whichever operand is a PointerValue, pick 32-bit or
 * 64-bit math from the process pointer size, and wrap the outcome in a new value.
 */
using System;
using System.Reflection;

public partial class BoxedValues
{
    private sealed partial class ByteValue : StackValue
    {
        public override ushort ToUInt16() => byteValue;

        public override Type GetNativeType() => typeof(byte);

        public override int ToInt322() => byteValue;

        /// <summary>
        /// Promotes to a 32-bit Int32Value, so a byte of 255 enters arithmetic as 255 rather than
        /// as an 8-bit quantity that could wrap.
        /// </summary>
        public override NumericValue ToNumeric() => new Int32Value(ToInt322());

        public override object ToObject() => byteValue;

        public override void AssignObject(object data)
        {
            // Convert.ToByte turns null into 0, throws OverflowException for out-of-range input
            // such as 300, and throws FormatException for non-numeric strings.
            byteValue = Convert.ToByte(data);
        }

        public override short ToInt16() => byteValue;

        public override sbyte ToSByte()
        {
            var value = byteValue;
            // Reinterprets the bits, so in an unchecked context 200 becomes -56.
            return (sbyte)value;
        }

        public ByteValue(byte value)
        {
            byteValue = value;
        }
    }

    private sealed class SByteValue : StackValue
    {
        sbyte sbyteValue;

        public override object ToObject() => sbyteValue;

        public override sbyte ToSByte() => sbyteValue;

        public override short ToInt16() => sbyteValue;

        public override StackValue CloneValue()
        {
            var value = sbyteValue;
            // The sbyte is copied by value, so a later AssignObject on either copy leaves the
            // other unchanged.
            return new SByteValue(value);
        }

        /// <summary>
        /// Negative values wrap in an unchecked context: -1 becomes 4294967295.
        /// </summary>
        public override uint ToUInt32() => (uint)sbyteValue;

        public override ushort ToUInt16()
        {
            var value = sbyteValue;
            // In an unchecked context -1 becomes 65535.
            return (ushort)value;
        }

        public override void AssignObject(object data)
        {
            sbyteValue = Convert.ToSByte(data);
        }

        /// <summary>
        /// In an unchecked context -1 becomes 255.
        /// </summary>
        public override byte ToByte() => (byte)sbyteValue;

        public override Type GetNativeType() => typeof(sbyte);

        public override int ToInt322() => sbyteValue;

        public override NumericValue ToNumeric() => new Int32Value(ToInt322());

        public SByteValue(sbyte value)
        {
            sbyteValue = value;
        }
    }

    private sealed partial class UInt32Value : StackValue
    {
        uint uintValue;

        public override sbyte ToSByte()
        {
            var value = uintValue;
            // Keeps only the low 8 bits: 300 becomes 44.
            return (sbyte)value;
        }

        public override byte ToByte()
        {
            var value = uintValue;
            // Keeps only the low 8 bits: 511 becomes 255.
            return (byte)value;
        }

        public override StackValue CloneValue()
        {
            return new UInt32Value(uintValue);
        }

        public override short ToInt16()
        {
            var value = uintValue;
            return (short)value;
        }

        public override ushort ToUInt16()
        {
            var value = uintValue;
            return (ushort)value;
        }

        public override int ToInt322()
        {
            var value = uintValue;
            // Values above int.MaxValue turn negative in an unchecked context: 4294967295 becomes
            // -1.
            return (int)value;
        }

        public override Type GetNativeType() => typeof(uint);

        public override NumericValue ToNumeric()
        {
            // Uses the signed reading from ToInt322, so 3000000000 becomes an Int32Value of
            // -1294967296.
            return new Int32Value(ToInt322());
        }

        public override object ToObject()
        {
            var value = uintValue;
            return value;
        }

        public override uint ToUInt32() => uintValue;

        public override void AssignObject(object data)
        {
            // Convert.ToUInt32 throws OverflowException for negative input such as -1.
            uintValue = Convert.ToUInt32(data);
        }
    }

    private sealed class UInt64Value : StackValue
    {
        ulong ulongValue;

        public override sbyte ToSByte()
        {
            var value = ulongValue;
            // Keeps only the low 8 bits of the 64-bit value.
            return (sbyte)value;
        }

        public override Type GetNativeType() => typeof(ulong);

        public override ushort ToUInt16() => (ushort)ulongValue;

        public override StackValue CloneValue()
        {
            return new UInt64Value(ulongValue);
        }

        public override ulong ToUInt64() => ulongValue;

        public override object ToObject() => ulongValue;

        public override void AssignObject(object data)
        {
            ulongValue = Convert.ToUInt64(data);
        }

        public override byte ToByte()
        {
            var value = ulongValue;
            return (byte)value;
        }

        /// <summary>
        /// Values above long.MaxValue turn negative: 2^63 becomes long.MinValue.
        /// </summary>
        public override long ToInt642() => (long)ulongValue;

        public override short ToInt16()
        {
            var value = ulongValue;
            return (short)value;
        }

        public override int ToInt322()
        {
            var value = ulongValue;
            return (int)value;
        }

        public override NumericValue ToNumeric()
        {
            // Goes through ToInt642, so the Int64Value carries the signed reading of the stored
            // bits.
            var value = ToInt642();
            return new Int64Value(value);
        }

        public override uint ToUInt32()
        {
            var value = ulongValue;
            // Keeps only the low 32 bits.
            return (uint)value;
        }

        public UInt64Value(ulong value)
        {
            ulongValue = value;
        }
    }

    private sealed partial class ErrorValue : NumericValue
    {
        /// <summary>
        /// Holds whatever object was assigned, with no conversion.
        /// </summary>
        object objectValue;

        /// <summary>
        /// True for any non-null object, whatever its value.
        /// </summary>
        public override bool ToBoolean() => objectValue != null;

        public override TypeCode GetTypeCode() => TypeCode.Object;

        public override object ToObject() => objectValue;

        public override Type GetNativeType() => typeof(object);

        public override void AssignObject(object data)
        {
            objectValue = data;
        }

        /// <summary>
        /// The clone copies the reference, so both values point at the same object.
        /// </summary>
        public override StackValue CloneValue() => new ErrorValue(objectValue);

        // 16: equal, 8: greater, 64: less
        public static StackValue CompareObjects(StackValue data1, StackValue data2)
        {
            // The two results are compared as object, which is reference equality: two separately
            // boxed 5s are unequal, so 16 comes only from the same instance or from two nulls.
            object value1 = data1.ToObject();
            object value2 = data2.ToObject();
            int result;
            if (value1 == value2)
            {
                result = 16;
            }
            else if (value2 == null)
            {
                // value1 is non-null here, since two nulls would already have matched as equal.
                result = 8;
            }
            else
            {
                // Covers every other case, including a null value1 with a non-null value2 and two
                // distinct non-null objects.
                result = 64;
            }
            return new Int32Value(result);
        }
    }

    private sealed partial class PointerValue : NumericValue
    {
        Type targetType;
        /// <summary>
        /// Numeric view rebuilt from the assigned object by AssignObject; most integer and floating
        /// accessors below read through it.
        /// </summary>
        StackValue inner;
        /// <summary>
        /// The raw object last assigned; ToObject returns it and ToPointer2 unboxes it.
        /// </summary>
        object boxedPointer;

        public override bool ToBoolean() => boxedPointer != null;

        public override UIntPtr ToNativeUInt() => inner.ToNativeUInt();

        public static unsafe StackValue AddValues(StackValue a, StackValue b, bool CheckedOperands, bool Signed)
        {
            long resultValueOffset;
            IntPtr resultPtr;
            // Whichever operand is a PointerValue decides the width and the result type; if a is
            // not one, b must be, or the cast throws InvalidCastException.
            PointerValue dataA = a as PointerValue ?? (PointerValue)b;
            switch (dataA.GetTypeCode())
            {
                case TypeCode.UInt32:
                    int resultValueOffset32;
                    // When Signed is true both operands are read as unsigned 32-bit values; when
                    // it is false they are read as signed.
                    if (Signed)
                    {
                        uint valueA = a.ToUInt32();
                        uint valueB = b.ToUInt32();
                        uint resultValue;
                        if (CheckedOperands)
                        {
                            // Checked addition throws OverflowException on wrap: 4294967295 + 1
                            // throws, while the unchecked branch gives 0.
                            resultValue = checked (valueA + valueB);
                        }
                        else
                        {
                            resultValue = valueA + valueB;
                        }
                        // Reinterprets the unsigned sum as int so it can build the IntPtr below.
                        resultValueOffset32 = (int)resultValue;
                    }
                    else
                    {
                        int offsetA = a.ToInt322();
                        int offsetB = b.ToInt322();
                        int resultValue;
                        if (CheckedOperands)
                        {
                            resultValue = checked (offsetA + offsetB);
                        }
                        else
                        {
                            resultValue = offsetA + offsetB;
                        }
                        resultValueOffset32 = resultValue;
                    }
                    // The 32-bit sum becomes the address of a new PointerValue boxed with dataA's
                    // native type; neither operand is modified.
                    resultPtr = new IntPtr(resultValueOffset32);
                    void* resultValue2 = resultPtr.ToPointer();
                    Type resultType2 = dataA.GetNativeType();
                    return new PointerValue(Pointer.Box(resultValue2, resultType2), dataA.GetNativeType());
                default:
                    // Same scheme as the 32-bit case, using 64-bit operands and a long address.
                    if (Signed)
                    {
                        ulong valueA = a.ToUInt64();
                        ulong valueB = b.ToUInt64();
                        ulong resultValue;
                        if (CheckedOperands)
                        {
                            resultValue = checked (valueA + valueB);
                        }
                        else
                        {
                            resultValue = valueA + valueB;
                        }
                        resultValueOffset = (long)resultValue;
                    }
                    else
                    {
                        long offsetA = a.ToInt642();
                        long offsetB = b.ToInt642();
                        long resultValue;
                        if (CheckedOperands)
                        {
                            resultValue = checked (offsetA + offsetB);
                        }
                        else
                        {
                            resultValue = offsetA + offsetB;
                        }
                        resultValueOffset = resultValue;
                    }
                    resultPtr = new IntPtr(resultValueOffset);
                    void* resultValue3 = resultPtr.ToPointer();
                    Type resultType3 = dataA.GetNativeType();
                    return new PointerValue(Pointer.Box(resultValue3, resultType3), dataA.GetNativeType());
            }
        }

        // 16: equal, 8: greater, 64: less
        public static StackValue CompareValues(StackValue a, StackValue b, bool Signed)
        {
            // Same operand selection as AddValues, so at least one operand must be a PointerValue.
            PointerValue dataA = a as PointerValue ?? (PointerValue)b;
            int result;
            if (dataA.GetTypeCode() == TypeCode.UInt32)
            {
                if (Signed)
                {
                    uint valueA = a.ToUInt32();
                    uint valueB = b.ToUInt32();
                    // Codes follow the comment above: a=3, b=5 gives 64 and a=5, b=3 gives 8.
                    result = valueA == valueB ? 16 : (valueA <= valueB ? 64 : 8);
                }
                else
                {
                    // Signed reading: -1 against 1 gives 64 here, while the unsigned branch above
                    // reads -1 as 4294967295 and gives 8.
                    int valueA = a.ToInt322();
                    int valueB = b.ToInt322();
                    result = valueA == valueB ? 16 : (valueA <= valueB ? 64 : 8);
                }
            }
            else
            {
                if (Signed)
                {
                    ulong valueA = a.ToUInt64();
                    ulong valueB = b.ToUInt64();
                    result = valueA == valueB ? 16 : (valueA <= valueB ? 64 : 8);
                }
                else
                {
                    long valueA = a.ToInt642();
                    long valueB = b.ToInt642();
                    result = valueA == valueB ? 16 : (valueA <= valueB ? 64 : 8);
                }
            }
            return new Int32Value(result);
        }

        /// <summary>
        /// These accessors read through inner, so they follow the last object passed to
        /// AssignObject.
        /// </summary>
        public override int ToInt322() => inner.ToInt322();

        public override uint ToUInt32() => inner.ToUInt32();

        public override long ToInt642() => inner.ToInt642();

        /// <summary>
        /// Four-byte pointers report UInt32 and all others UInt64; this choice selects the 32-bit
        /// or 64-bit branch in AddValues, SubtractValues and CompareValues.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            if (IntPtr.Size == 4)
            {
                return TypeCode.UInt32;
            }
            return TypeCode.UInt64;
        }

        public override unsafe void* ToPointer2()
        {
            // Pointer.Unbox throws ArgumentException when boxedPointer is not a boxed pointer.
            return Pointer.Unbox(boxedPointer);
        }

        public override object ConvertTo(Type type, bool Checked)
        {
            return inner.ConvertTo(type, Checked);
        }

        public override byte ToByte() => inner.ToByte();

        public override float ToSingle() => inner.ToSingle();

        public override object ToObject() => boxedPointer;

        public override void AssignObject(object data)
        {
            // Stores the raw object first and then rebuilds inner from it, keeping ToObject and
            // the numeric accessors consistent.
            boxedPointer = data;
            inner = CreateFromObject(data);
        }

        public override ushort ToUInt16() => inner.ToUInt16();

        public override double ToDouble() => inner.ToDouble();

        public override IntPtr ToNativeInt()
        {
            return inner.ToNativeInt();
        }

        /// <summary>
        /// Mirrors AddValues, with the same operand selection, width choice and result
        /// construction, but subtracting b from a.
        /// </summary>
        public static unsafe StackValue SubtractValues(StackValue a, StackValue b, bool CheckedOperands, bool Signed)
        {
            long resultValueOffset;
            IntPtr resultPtr;
            PointerValue dataA = a as PointerValue ?? (PointerValue)b;
            switch (dataA.GetTypeCode())
            {
                case TypeCode.UInt32:
                    int resultValueOffset32;
                    if (Signed)
                    {
                        uint offsetA = a.ToUInt32();
                        uint offsetB = b.ToUInt32();
                        uint result;
                        if (CheckedOperands)
                        {
                            // Checked unsigned 2 - 3 throws OverflowException; unchecked it gives
                            // 4294967295, which the cast below turns into -1.
                            result = checked (offsetA - offsetB);
                        }
                        else
                        {
                            result = offsetA - offsetB;
                        }
                        resultValueOffset32 = (int)result;
                    }
                    else
                    {
                        // Signed reading: 2 - 3 gives -1 with no overflow.
                        int offsetA = a.ToInt322();
                        int offsetB = b.ToInt322();
                        int result;
                        if (CheckedOperands)
                        {
                            result = checked (offsetA - offsetB);
                        }
                        else
                        {
                            result = offsetA - offsetB;
                        }
                        resultValueOffset32 = result;
                    }
                    // The difference is used directly as the new address.
                    resultPtr = new IntPtr(resultValueOffset32);
                    void* resultValue2 = resultPtr.ToPointer();
                    Type resultType2 = dataA.GetNativeType();
                    return new PointerValue(Pointer.Box(resultValue2, resultType2), dataA.GetNativeType());
                default:
                    if (Signed)
                    {
                        ulong offsetA = a.ToUInt64();
                        ulong offsetB = b.ToUInt64();
                        ulong result;
                        if (CheckedOperands)
                        {
                            // Checked ulong subtraction throws whenever offsetB is larger than
                            // offsetA.
                            result = checked (offsetA - offsetB);
                        }
                        else
                        {
                            result = offsetA - offsetB;
                        }
                        resultValueOffset = (long)result;
                    }
                    else
                    {
                        long offsetA = a.ToInt642();
                        long offsetB = b.ToInt642();
                        long result;
                        if (CheckedOperands)
                        {
                            // Signed 64-bit subtraction overflows only at the extremes, such as
                            // long.MinValue - 1.
                            result = checked (offsetA - offsetB);
                        }
                        else
                        {
                            result = offsetA - offsetB;
                        }
                        resultValueOffset = result;
                    }
                    // Wrapped the same way as in the 32-bit branch, with dataA's native type.
                    resultPtr = new IntPtr(resultValueOffset);
                    void* resultValue3 = resultPtr.ToPointer();
                    Type resultType3 = dataA.GetNativeType();
                    return new PointerValue(Pointer.Box(resultValue3, resultType3), dataA.GetNativeType());
            }
        }
    }
}
