public partial class BytecodeInterpreter
{
    private sealed partial class DoubleValue : ElementKey
    {
        /// <summary>
        /// Both operands are converted with AsDouble, so any pair of runtime values can be divided.
        /// When normalize is set, each operand first goes through Identity(). The quotient follows
        /// IEEE double rules, so a zero divisor does not throw: 1.0 / 0.0 gives positive infinity
        /// and 0.0 / 0.0 gives NaN.
        /// </summary>
        public static RuntimeValue Divide(RuntimeValue left, RuntimeValue right, bool normalize)
        {
            RuntimeValue dividend = normalize ? left.Identity() : left;
            double numerator = dividend.AsDouble();
            RuntimeValue divisor = normalize ? right.Identity() : right;
            double denominator = divisor.AsDouble();
            return new DoubleValue(numerator / denominator);
        }
        /// <summary>
        /// The cast drops the fractional part, so 7.9 becomes 7.
        /// </summary>
        public override ulong AsUInt64()
        {
            return (ulong)doubleValue;
        }
        /// <summary>
        /// The result is always a new DoubleValue, whatever the operand's own type, because it is
        /// built from the operand's AsDouble result.
        /// </summary>
        public static RuntimeValue Negate(RuntimeValue value)
        {
            return new DoubleValue(-value.AsDouble());
        }
        public override bool AsBoolean()
        {
            // Convert.ToBoolean(double) is true for any nonzero value, so 0.0 gives false while
            // 0.5 and -3.0 give true.
            return System.Convert.ToBoolean(doubleValue);
        }
        public override long AsInt64()
        {
            // The cast truncates toward zero, so -2.7 becomes -2 rather than -3.
            return (long)doubleValue;
        }
        public override short AsInt16()
        {
            return (short)doubleValue;
        }
        public override int AsInt32()
        {
            return (int)doubleValue;
        }
    }
    /// <summary>
    /// A string-holding key type. Its truthiness and type code follow the same rules as ObjectValue
    /// further down.
    /// </summary>
    private sealed class StringValue : ElementKey
    {
        private string stringValue;
        public override void SetValue(object value)
        {
            // A null argument is stored as null. Anything else is converted with Convert.ToString,
            // so the integer 42 is stored as "42".
            stringValue = value == null ? null : System.Convert.ToString(value);
        }
        public override System.Type GetClrType()
        {
            return typeof(string);
        }
        public override System.TypeCode GetTypeCode()
        {
            // Reports TypeCode.Object rather than TypeCode.String, the same code ObjectValue
            // returns, so callers that branch on the type code handle both alike.
            return System.TypeCode.Object;
        }
        public override bool AsBoolean()
        {
            // Truthiness depends only on whether a reference is held, never on the characters, so
            // any non-null string counts as true.
            return stringValue != null;
        }
        /// <summary>
        /// The copy shares the same string reference. Strings are immutable, so neither copy can
        /// change what the other holds.
        /// </summary>
        public override RuntimeValue Clone()
        {
            return new StringValue(stringValue);
        }
        public override object GetValue()
        {
            return stringValue;
        }
        public override string ToString()
        {
            // Returns null when no string is held, so callers formatting the result must allow for
            // that.
            return stringValue;
        }
        public StringValue(string value)
        {
            stringValue = value;
        }
    }
    /// <summary>
    /// A 16-bit signed value. The narrowing conversions below keep only the low bits, and the
    /// widening ones sign-extend.
    /// </summary>
    private sealed class Int16Value : RuntimeValue
    {
        private short shortValue;
        public override RuntimeValue Clone()
        {
            return new Int16Value(shortValue);
        }
        public override byte AsByte()
        {
            // Keeps the low 8 bits, so -1 becomes 255 and 300 becomes 44.
            return (byte)shortValue;
        }
        public override ElementKey AsEmpty()
        {
            // Small integer kinds are promoted to a 32-bit IntValue when AsEmpty produces a key,
            // so 16-bit values take part in key operations as ints.
            return new IntValue(AsInt32());
        }
        public override void SetValue(object value)
        {
            // Convert.ToInt16 throws OverflowException for input outside the short range, such as
            // 40000.
            shortValue = System.Convert.ToInt16(value);
        }
        public override ushort AsUInt16()
        {
            // Reinterprets the bits, so -1 becomes 65535.
            return (ushort)shortValue;
        }
        public override object GetValue()
        {
            return shortValue;
        }
        public override System.Type GetClrType()
        {
            return typeof(short);
        }
        public override sbyte AsSByte()
        {
            // Keeps the low byte as signed, so 200 becomes -56 and 300 becomes 44.
            return (sbyte)shortValue;
        }
        public override short AsInt16()
        {
            return shortValue;
        }
        public override uint AsUInt32()
        {
            // The value is sign-extended before the reinterpretation, so -1 becomes 4294967295.
            return (uint)shortValue;
        }
        public override int AsInt32()
        {
            return shortValue;
        }
        public Int16Value(short value)
        {
            shortValue = value;
        }
    }
    private sealed partial class UInt16Value : RuntimeValue
    {
        private ushort ushortValue;
        public override ushort AsUInt16()
        {
            return ushortValue;
        }
        public override RuntimeValue Clone()
        {
            return new UInt16Value(ushortValue);
        }
        public override byte AsByte()
        {
            return (byte)ushortValue;
        }
        public override ElementKey AsEmpty()
        {
            return new IntValue(AsInt32());
        }
        public override System.Type GetClrType()
        {
            return typeof(ushort);
        }
        public override object GetValue()
        {
            return ushortValue;
        }
        public override uint AsUInt32()
        {
            return ushortValue;
        }
        public override int AsInt32()
        {
            return ushortValue;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)ushortValue;
        }
        public override short AsInt16()
        {
            // Reinterprets the bits, so 65535 becomes -1 and 40000 becomes -25536.
            return (short)ushortValue;
        }
        public override void SetValue(object value)
        {
            // Convert.ToUInt16 throws OverflowException for negative input or input above 65535.
            ushortValue = System.Convert.ToUInt16(value);
        }
    }
    private sealed partial class BoolValue : RuntimeValue
    {
        private bool boolValue;
        public override object GetValue()
        {
            return boolValue;
        }
        public override RuntimeValue Clone()
        {
            return new BoolValue(boolValue);
        }
        public override ElementKey AsEmpty()
        {
            // Promotes through AsInt32, so the produced key holds 1 for true and 0 for false.
            return new IntValue(AsInt32());
        }
        public override int AsInt32()
        {
            return boolValue ? 1 : 0;
        }
        public override void SetValue(object value)
        {
            // Convert.ToBoolean accepts numbers, where any nonzero value is true, and the strings
            // "True" and "False" without regard to case.
            boolValue = System.Convert.ToBoolean(value);
        }
    }
    private sealed partial class CharValue : RuntimeValue
    {
        private char charValue;
        public override void SetValue(object value)
        {
            // Convert.ToChar takes an integer code unit, so 65 stores 'A'. An integer outside
            // 0..65535 throws OverflowException.
            charValue = System.Convert.ToChar(value);
        }
        public override RuntimeValue Clone()
        {
            return new CharValue(charValue);
        }
        public override short AsInt16()
        {
            return (short)charValue;
        }
        public override ushort AsUInt16()
        {
            return charValue;
        }
        public override object GetValue()
        {
            return charValue;
        }
        public override ElementKey AsEmpty()
        {
            return new IntValue(AsInt32());
        }
        public override byte AsByte()
        {
            return (byte)charValue;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)charValue;
        }
        public override System.Type GetClrType()
        {
            return typeof(char);
        }
        public override uint AsUInt32()
        {
            return charValue;
        }
        public override int AsInt32()
        {
            return charValue;
        }
    }
    private sealed class ByteValue : RuntimeValue
    {
        private byte byteValue;
        public override object GetValue()
        {
            return byteValue;
        }
        public override RuntimeValue Clone()
        {
            return new ByteValue(byteValue);
        }
        public override ElementKey AsEmpty()
        {
            return new IntValue(AsInt32());
        }
        public override ushort AsUInt16()
        {
            return byteValue;
        }
        public override System.Type GetClrType()
        {
            return typeof(byte);
        }
        public override int AsInt32()
        {
            return byteValue;
        }
        public override byte AsByte()
        {
            return byteValue;
        }
        public override uint AsUInt32()
        {
            return byteValue;
        }
        public override sbyte AsSByte()
        {
            // Values above 127 wrap negative, so 200 becomes -56.
            return (sbyte)byteValue;
        }
        public override short AsInt16()
        {
            return byteValue;
        }
        public override void SetValue(object value)
        {
            // Convert.ToByte throws OverflowException outside 0..255.
            byteValue = System.Convert.ToByte(value);
        }
        public ByteValue(byte value)
        {
            byteValue = value;
        }
    }
    private sealed partial class SByteValue : RuntimeValue
    {
        private sbyte sbyteValue;
        public override int AsInt32()
        {
            return sbyteValue;
        }
        public override ushort AsUInt16()
        {
            // Sign-extends before the reinterpretation, so -1 becomes 65535, not 255.
            return (ushort)sbyteValue;
        }
        public override short AsInt16()
        {
            return sbyteValue;
        }
        public override System.Type GetClrType()
        {
            return typeof(sbyte);
        }
        public override uint AsUInt32()
        {
            // -1 becomes 4294967295, following the same sign extension.
            return (uint)sbyteValue;
        }
        public override object GetValue()
        {
            return sbyteValue;
        }
        public override RuntimeValue Clone()
        {
            return new SByteValue(sbyteValue);
        }
        public override ElementKey AsEmpty()
        {
            return new IntValue(AsInt32());
        }
        public override void SetValue(object value)
        {
            sbyteValue = System.Convert.ToSByte(value);
        }
        public override byte AsByte()
        {
            // Keeps the bit pattern, so -1 becomes 255.
            return (byte)sbyteValue;
        }
        public override sbyte AsSByte()
        {
            return sbyteValue;
        }
    }
    private sealed class UInt32Value : RuntimeValue
    {
        private uint uintValue;
        public override int AsInt32()
        {
            // Reinterprets the bits, so 3000000000 becomes -1294967296. AsEmpty below inherits
            // this, so large unsigned keys become negative IntValue keys.
            return (int)uintValue;
        }
        public override ElementKey AsEmpty()
        {
            return new IntValue(AsInt32());
        }
        public override System.Type GetClrType()
        {
            return typeof(uint);
        }
        public override RuntimeValue Clone()
        {
            return new UInt32Value(uintValue);
        }
        public override sbyte AsSByte()
        {
            return (sbyte)uintValue;
        }
        public override void SetValue(object value)
        {
            uintValue = System.Convert.ToUInt32(value);
        }
        public override object GetValue()
        {
            return uintValue;
        }
        public override short AsInt16()
        {
            return (short)uintValue;
        }
        public override uint AsUInt32()
        {
            return uintValue;
        }
        public override byte AsByte()
        {
            return (byte)uintValue;
        }
        public override ushort AsUInt16()
        {
            return (ushort)uintValue;
        }
        public UInt32Value(uint value)
        {
            uintValue = value;
        }
    }
    private sealed partial class UInt64Value : RuntimeValue
    {
        /// <summary>
        /// Unlike the narrower kinds, this type promotes to a 64-bit Int64Value in AsEmpty, so no
        /// bits are lost there.
        /// </summary>
        private ulong ulongValue;
        public override short AsInt16()
        {
            return (short)ulongValue;
        }
        public override long AsInt64()
        {
            // Reinterprets the bits, so ulong.MaxValue becomes -1.
            return (long)ulongValue;
        }
        public override RuntimeValue Clone()
        {
            return new UInt64Value(ulongValue);
        }
        public override void SetValue(object value)
        {
            // Convert.ToUInt64 throws OverflowException for negative input.
            ulongValue = System.Convert.ToUInt64(value);
        }
        public override uint AsUInt32()
        {
            // Keeps the low 32 bits, so 0x1_0000_0005 becomes 5.
            return (uint)ulongValue;
        }
        public override ElementKey AsEmpty()
        {
            return new Int64Value(AsInt64());
        }
        public override ushort AsUInt16()
        {
            return (ushort)ulongValue;
        }
        public override ulong AsUInt64()
        {
            return ulongValue;
        }
        public override byte AsByte()
        {
            return (byte)ulongValue;
        }
        public override object GetValue()
        {
            return ulongValue;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)ulongValue;
        }
        public override int AsInt32()
        {
            return (int)ulongValue;
        }
    }
    /// <summary>
    /// Wraps an arbitrary object reference. Truthiness means non-null, and the type code is always
    /// Object.
    /// </summary>
    private sealed class ObjectValue : ElementKey
    {
        private object objectValue;
        public override object GetValue()
        {
            return objectValue;
        }
        public override System.TypeCode GetTypeCode()
        {
            return System.TypeCode.Object;
        }
        /// <summary>
        /// Produces one of three integer codes, wrapped in an IntValue, from the two operands'
        /// GetValue results. Both null gives 8. A non-null left with a null right gives 32. Every
        /// other unequal pair gives 2, including a null left against a non-null right.
        /// </summary>
        public static RuntimeValue CompareObjects(RuntimeValue left, RuntimeValue right)
        {
            object leftValue = left.GetValue();
            object rightValue = right.GetValue();
            int result;
            // This is reference equality, because both sides are typed object. Two separate boxes
            // each holding the integer 5 are unequal here and fall through to 2.
            if (leftValue == rightValue)
            {
                result = 8;
            }
            else if (rightValue == null)
            {
                result = 32;
            }
            else
            {
                result = 2;
            }
            return new IntValue(result);
        }
        public override bool AsBoolean()
        {
            return objectValue != null;
        }
        public override void SetValue(object value)
        {
            objectValue = value;
        }
        public override RuntimeValue Clone()
        {
            // The copy wraps the same object reference, so a mutable object stays shared between
            // the original and the clone.
            return new ObjectValue(objectValue);
        }
        public ObjectValue(object value)
        {
            objectValue = value;
        }
    }
    private sealed partial class BoxedPointer : ElementKey
    {
        /// <summary>
        /// Holds the pointer's address as an integer value. The conversions below forward to it, so
        /// pointer-to-integer reads see the raw address.
        /// </summary>
        private RuntimeValue inner;
        private System.Type valueType;
        /// <summary>
        /// The boxed pointer as given. Clone rebuilds from this and valueType, so it must stay in
        /// step with inner.
        /// </summary>
        private object rawValue;
        /// <summary>
        /// Updates both the boxed pointer and its integer form together. Changing only one would
        /// leave Clone and the conversions disagreeing.
        /// </summary>
        public override void SetValue(object value)
        {
            rawValue = value;
            inner = ConvertFromObject(value);
        }
        /// <summary>
        /// A null argument maps to address zero. Any non-null argument must be a boxed
        /// System.Reflection.Pointer, or Pointer.Unbox throws ArgumentException.
        /// </summary>
        private static unsafe RuntimeValue ConvertFromObject(object value)
        {
            System.IntPtr address = value == null
                ? System.IntPtr.Zero
                : new System.IntPtr(System.Reflection.Pointer.Unbox(value));
            // A 4-byte IntPtr means a 32-bit process, so the address fits an IntValue. Otherwise
            // it is kept as an Int64Value.
            if (System.IntPtr.Size == 4)
            {
                return new IntValue(address.ToInt32());
            }
            return new Int64Value(address.ToInt64());
        }
        public override RuntimeValue Clone()
        {
            // Recomputes the address from the same boxed pointer, giving a new wrapper that points
            // at the same memory.
            return new BoxedPointer(rawValue, valueType);
        }
        public override System.UIntPtr ToUIntPtr()
        {
            return inner.ToUIntPtr();
        }
        /// <summary>
        /// At least one operand must be a BoxedPointer. The left operand is preferred, and if
        /// neither is one, the cast throws. The operands are added as plain integers, so the other
        /// operand acts as a byte offset, not an element count.
        /// </summary>
        public static unsafe RuntimeValue Add(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool unsignedOperands)
        {
            BoxedPointer pointer = left as BoxedPointer ?? (BoxedPointer)right;
            System.IntPtr address;
            // A pointer reporting TypeCode.UInt32 is added in 32 bits. Any other type code uses
            // 64-bit arithmetic.
            if (pointer.GetTypeCode() == System.TypeCode.UInt32)
            {
                int sum;
                if (unsignedOperands)
                {
                    uint leftValue = left.AsUInt32();
                    uint rightValue = right.AsUInt32();
                    // With checkOverflow set, 0xFFFFFFF0 + 0x20 throws OverflowException. Without
                    // it, the sum wraps to 0x10.
                    uint total = checkOverflow ? checked(leftValue + rightValue) : leftValue + rightValue;
                    // The unsigned sum is reinterpreted as int because IntPtr takes a signed
                    // value. The bits are unchanged, so 0xFFFFFFFF becomes -1.
                    sum = unchecked((int)total);
                }
                else
                {
                    int leftValue = left.AsInt32();
                    int rightValue = right.AsInt32();
                    // With checkOverflow set, int.MaxValue + 1 throws OverflowException. Without
                    // it, the sum wraps to int.MinValue.
                    sum = checkOverflow ? checked(leftValue + rightValue) : leftValue + rightValue;
                }
                address = new System.IntPtr(sum);
            }
            else
            {
                long sum;
                if (unsignedOperands)
                {
                    ulong leftValue = left.AsUInt64();
                    ulong rightValue = right.AsUInt64();
                    ulong total = checkOverflow ? checked(leftValue + rightValue) : leftValue + rightValue;
                    sum = unchecked((long)total);
                }
                else
                {
                    long leftValue = left.AsInt64();
                    long rightValue = right.AsInt64();
                    sum = checkOverflow ? checked(leftValue + rightValue) : leftValue + rightValue;
                }
                // On a 32-bit process, the IntPtr constructor throws OverflowException if the
                // 64-bit sum does not fit in 32 bits.
                address = new System.IntPtr(sum);
            }
            // The result is reboxed with the pointer operand's type, so the sum keeps that
            // operand's pointer type whichever side it came from.
            object boxed = System.Reflection.Pointer.Box(address.ToPointer(), pointer.GetClrType());
            return new BoxedPointer(boxed, pointer.GetClrType());
        }
        public override uint AsUInt32()
        {
            return inner.AsUInt32();
        }
        public override System.Type GetClrType()
        {
            return valueType;
        }
        public override byte AsByte()
        {
            return inner.AsByte();
        }
        public override System.IntPtr ToIntPtr()
        {
            return inner.ToIntPtr();
        }
        public override sbyte AsSByte()
        {
            return inner.AsSByte();
        }
        public override short AsInt16()
        {
            return inner.AsInt16();
        }
        public override float AsSingle()
        {
            return inner.AsSingle();
        }
        public override long AsInt64()
        {
            return inner.AsInt64();
        }
        public override double AsDouble()
        {
            return inner.AsDouble();
        }
    }
}
