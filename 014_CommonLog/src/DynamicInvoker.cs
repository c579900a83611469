/*
 * Nested wrappers each hold one value: a double, a string, a small or unsigned integer, a bool, a
 * char, an object reference, or a boxed pointer plus its element type. Each wrapper converts that
 * value on request through its As* members, storing through SetValue and reading back through
 * GetValue. Dereference returns a new wrapper of the same kind holding the same value. AsEmpty
 * widens the narrow integer-like wrappers to an Int32Value, and the ulong wrapper to an
 * Int64Value. Static helpers read their two operands through As* or GetValue and return a new
 * wrapper holding the result of a double multiply or divide, an object comparison, or a pointer
 * addition.
 */
using System;
using System.Reflection;

public partial class DynamicInvoker
{
    /// <summary>
    /// 実数値
    /// </summary>
    private sealed partial class DoubleValue : Accessor
    {
        /// <summary>
        /// Multiplies in double precision and always returns a new DoubleValue. When Unsigned is
        /// set, each operand goes through ConvertValue before AsDouble; otherwise AsDouble is read
        /// directly. A product too large for a double becomes infinity instead of throwing, for
        /// example 1e200 * 1e200 gives +Infinity.
        /// </summary>
        public static StackValue MultiplyValues(StackValue a, StackValue b, bool Checked, bool Unsigned)
        {
            double fa = (Unsigned) ? a.ConvertValue().AsDouble() : a.AsDouble();
            double fb = (Unsigned) ? b.ConvertValue().AsDouble() : b.AsDouble();
            return new DoubleValue(fa * fb);
        }

        /// <summary>
        /// Converts the double to an integer by dropping the fraction toward zero, so -3.9 becomes
        /// -3. Values outside the sbyte range give no defined result in an unchecked context.
        /// </summary>
        public override sbyte AsSByte()
        {
            return (sbyte)Value;
        }
        public override uint AsUInt32()
        {
            return (uint)Value;
        }
        public override byte AsByte()
        {
            return (byte)Value;
        }
        /// <summary>
        /// Returns a separate wrapper holding the same double, so a later SetValue on either one
        /// leaves the other unchanged.
        /// </summary>
        public override StackValue Dereference()
        {
            return new DoubleValue(Value);
        }

        /// <summary>
        /// Divides in double precision, so a zero divisor never throws. For example, 1 / 0 gives
        /// +Infinity and 0 / 0 gives NaN. Operand conversion follows the same Unsigned rule as
        /// MultiplyValues.
        /// </summary>
        public static StackValue DivideValues(StackValue a, StackValue b, bool Unsigned)
        {
            double fa = (Unsigned) ? a.ConvertValue().AsDouble() : a.AsDouble();
            double fb = (Unsigned) ? b.ConvertValue().AsDouble() : b.AsDouble();
            return new DoubleValue(fa / fb);
        }

        public override short AsInt16()
        {
            return (short)Value;
        }
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Double;
        }
        /// <summary>
        /// This is an unboxing cast, so val must be a boxed double. A boxed int such as 5 throws
        /// InvalidCastException rather than being widened.
        /// </summary>
        public override void SetValue(object val)
        {
            this.Value = (double)val;
        }
        public DoubleValue(double val)
        {
            this.Value = val;
        }
    }

    /// <summary>
    /// 文字列
    /// </summary>
    private sealed partial class StringValue : Accessor
    {
        // 値
        private string text;

        /// <summary>
        /// Truth depends only on whether a reference is held: null gives false, and any non-null
        /// string gives true whatever its content.
        /// </summary>
        public override bool ToBoolean()
        {
            return text != null;
        }
        /// <summary>
        /// The new wrapper shares the same string instance. Strings are immutable, so the two stay
        /// independent once either one is reassigned.
        /// </summary>
        public override StackValue Dereference()
        {
            return new StringValue(text);
        }
        public override object GetValue()
        {
            return text;
        }
        public override string ToString()
        {
            return text;
        }
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }
        /// <summary>
        /// Null is stored as null rather than handed to Convert.ToString, so GetValue and ToString
        /// return null afterwards and ToBoolean reports false. Any other object is stored as its
        /// string form.
        /// </summary>
        public override void SetValue(object val)
        {
            this.text = (val == null) ? null : Convert.ToString(val);
        }
    }

    private sealed partial class Int16Value : StackValue
    {
        // 値
        private short shortValue;

        /// <summary>
        /// Keeps only the low 8 bits in an unchecked context. For example, -1 (0xFFFF) becomes 255,
        /// and 300 becomes 44.
        /// </summary>
        public override byte AsByte()
        {
            return (byte)shortValue;
        }
        public override short AsInt16()
        {
            return shortValue;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)shortValue;
        }
        public override object GetValue()
        {
            return shortValue;
        }
        /// <summary>
        /// Widens the short to int by sign extension, so -2 becomes Int32Value(-2).
        /// </summary>
        public override Accessor AsEmpty()
        {
            return new Int32Value(AsInt32());
        }
        public override int AsInt32()
        {
            return shortValue;
        }
        /// <summary>
        /// Convert.ToInt16 throws OverflowException for values outside -32768..32767, such as
        /// 40000. It also parses strings and rounds fractional numbers.
        /// </summary>
        public override void SetValue(object val)
        {
            this.shortValue = Convert.ToInt16(val);
        }
        /// <summary>
        /// The short is sign-extended before the cast, so -1 becomes 4294967295.
        /// </summary>
        public override uint AsUInt32()
        {
            return (uint)shortValue;
        }
        public override StackValue Dereference()
        {
            return new Int16Value(shortValue);
        }
        public override ushort AsUInt16()
        {
            return (ushort)shortValue;
        }
    }

    private sealed partial class UInt16Value : StackValue
    {
        // 値
        private ushort ushortValue;

        public override Type GetValueType()
        {
            return typeof(ushort);
        }
        public override object GetValue()
        {
            return ushortValue;
        }
        public override void SetValue(object val)
        {
            this.ushortValue = Convert.ToUInt16(val);
        }
        /// <summary>
        /// Reinterprets the bits as signed: 65535 becomes -1, and 32768 becomes -32768.
        /// </summary>
        public override short AsInt16()
        {
            return (short)ushortValue;
        }
        public override byte AsByte()
        {
            return (byte)ushortValue;
        }
        /// <summary>
        /// A ushort always fits in int, so this widening never changes the value; 65535 stays
        /// 65535.
        /// </summary>
        public override Accessor AsEmpty()
        {
            return new Int32Value(AsInt32());
        }
        public override ushort AsUInt16()
        {
            return ushortValue;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)ushortValue;
        }
        public override uint AsUInt32()
        {
            return ushortValue;
        }
        public override StackValue Dereference()
        {
            return new UInt16Value(ushortValue);
        }
        public override int AsInt32()
        {
            return ushortValue;
        }
    }

    private sealed class BoolValue : StackValue
    {
        // 値
        private bool boolValue;

        public override object GetValue()
        {
            return boolValue;
        }
        public override StackValue Dereference()
        {
            return new BoolValue(boolValue);
        }
        /// <summary>
        /// Gives 1 for true and 0 for false, and AsEmpty below builds its Int32Value from this.
        /// </summary>
        public override int AsInt32()
        {
            return (boolValue) ? 1 : 0;
        }
        public override Accessor AsEmpty()
        {
            return new Int32Value(AsInt32());
        }
        /// <summary>
        /// Convert.ToBoolean accepts numbers, where any nonzero value is true, and strings such as
        /// "True". Other inputs can throw.
        /// </summary>
        public override void SetValue(object val)
        {
            this.boolValue = Convert.ToBoolean(val);
        }

        public BoolValue(bool val) { this.boolValue = val; }
    }

    private sealed partial class CharValue : StackValue
    {
        // 値
        private char charValue;

        public override void SetValue(object val)
        {
            this.charValue = Convert.ToChar(val);
        }
        public override short AsInt16()
        {
            return (short)charValue;
        }
        public override object GetValue()
        {
            return charValue;
        }
        public override byte AsByte()
        {
            return (byte)charValue;
        }
        public override ushort AsUInt16()
        {
            return charValue;
        }
        public override int AsInt32()
        {
            return charValue;
        }
        public override StackValue Dereference()
        {
            return new CharValue(charValue);
        }
        public override uint AsUInt32()
        {
            return charValue;
        }
        public override Type GetValueType()
        {
            return typeof(char);
        }
        /// <summary>
        /// Widens the char code to an Int32Value, so 'A' becomes Int32Value(65).
        /// </summary>
        public override Accessor AsEmpty()
        {
            return new Int32Value(AsInt32());
        }
        public override sbyte AsSByte()
        {
            return (sbyte)charValue;
        }
    }

    private sealed class ByteValue : StackValue
    {
        // 値
        private byte byteValue;

        public override Type GetValueType()
        {
            return typeof(byte);
        }
        /// <summary>
        /// Reinterprets the bits as signed: 200 becomes -56, and 255 becomes -1.
        /// </summary>
        public override sbyte AsSByte()
        {
            return (sbyte)byteValue;
        }
        public override object GetValue()
        {
            return byteValue;
        }
        public override uint AsUInt32()
        {
            return byteValue;
        }
        public override short AsInt16()
        {
            return byteValue;
        }
        /// <summary>
        /// The byte is zero-extended, so 255 becomes Int32Value(255), not -1.
        /// </summary>
        public override Accessor AsEmpty()
        {
            return new Int32Value(AsInt32());
        }
        public override ushort AsUInt16()
        {
            return byteValue;
        }
        public override byte AsByte()
        {
            return byteValue;
        }
        public override StackValue Dereference()
        {
            return new ByteValue(byteValue);
        }
        public override void SetValue(object val)
        {
            this.byteValue = Convert.ToByte(val);
        }
        public override int AsInt32()
        {
            return byteValue;
        }

        public ByteValue(byte val)
        {
            this.byteValue = val;
        }
    }

    private sealed class SByteValue : StackValue
    {
        // 値
        private sbyte sbyteValue;

        public override int AsInt32()
        {
            return sbyteValue;
        }
        /// <summary>
        /// The sbyte is sign-extended before the cast, so -1 becomes 65535.
        /// </summary>
        public override ushort AsUInt16()
        {
            return (ushort)sbyteValue;
        }
        public override uint AsUInt32()
        {
            return (uint)sbyteValue;
        }
        public override Accessor AsEmpty()
        {
            return new Int32Value(AsInt32());
        }
        public override void SetValue(object val)
        {
            this.sbyteValue = Convert.ToSByte(val);
        }
        public override StackValue Dereference()
        {
            return new SByteValue(sbyteValue);
        }
        public override sbyte AsSByte()
        {
            return sbyteValue;
        }
        public override short AsInt16()
        {
            return sbyteValue;
        }
        /// <summary>
        /// Reinterprets the bits as unsigned: -1 becomes 255, and -128 becomes 128.
        /// </summary>
        public override byte AsByte()
        {
            return (byte)sbyteValue;
        }
        public override object GetValue()
        {
            return sbyteValue;
        }

        public SByteValue(sbyte val)
        {
            this.sbyteValue = val;
        }
    }

    private sealed class UInt32Value : StackValue
    {
        // 値
        private uint uintValue;

        public override uint AsUInt32()
        {
            return uintValue;
        }
        public override StackValue Dereference()
        {
            return new UInt32Value(uintValue);
        }
        public override void SetValue(object val)
        {
            this.uintValue = Convert.ToUInt32(val);
        }
        /// <summary>
        /// Reinterprets the bits as signed: 4294967295 becomes -1, and 2147483648 becomes
        /// int.MinValue.
        /// </summary>
        public override int AsInt32()
        {
            return (int)uintValue;
        }
        /// <summary>
        /// Goes through AsInt32, so large unsigned values come out negative in the widened
        /// Int32Value. For example, 4294967295 becomes Int32Value(-1).
        /// </summary>
        public override Accessor AsEmpty()
        {
            return new Int32Value(AsInt32());
        }
        public override byte AsByte()
        {
            return (byte)uintValue;
        }
        public override short AsInt16()
        {
            return (short)uintValue;
        }
        public override Type GetValueType()
        {
            return typeof(uint);
        }
        public override sbyte AsSByte()
        {
            return (sbyte)uintValue;
        }
        public override ushort AsUInt16()
        {
            return (ushort)uintValue;
        }
        public override object GetValue()
        {
            return uintValue;
        }

        public UInt32Value(uint val)
        {
            this.uintValue = val;
        }
    }

    private sealed partial class UInt64Value : StackValue
    {
        // 値
        private ulong ulongValue;

        /// <summary>
        /// Keeps only the low 32 bits, so 0x1_0000_0005 becomes 5.
        /// </summary>
        public override uint AsUInt32()
        {
            return (uint)ulongValue;
        }
        /// <summary>
        /// Widens to an Int64Value rather than an Int32Value, keeping all 64 bits. Values above
        /// long.MaxValue come out negative; ulong.MaxValue becomes -1.
        /// </summary>
        public override Accessor AsEmpty()
        {
            return new Int64Value(AsInt64());
        }
        public override byte AsByte()
        {
            return (byte)ulongValue;
        }
        public override object GetValue()
        {
            return ulongValue;
        }
        public override short AsInt16()
        {
            return (short)ulongValue;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)ulongValue;
        }
        public override ulong AsUInt64()
        {
            return ulongValue;
        }
        public override ushort AsUInt16()
        {
            return (ushort)ulongValue;
        }
        public override long AsInt64()
        {
            return (long)ulongValue;
        }
        public override int AsInt32()
        {
            return (int)ulongValue;
        }
        /// <summary>
        /// Convert.ToUInt64 throws OverflowException for negative input such as -1, rather than
        /// wrapping it.
        /// </summary>
        public override void SetValue(object val)
        {
            this.ulongValue = Convert.ToUInt64(val);
        }
        public override StackValue Dereference()
        {
            return new UInt64Value(ulongValue);
        }
    }

    /// <summary>
    /// オブジェクトの参照
    /// </summary>
    private sealed partial class ObjectValue : Accessor
    {
        // 値
        private object objectValue;

        /// <summary>
        /// The result depends only on how the two values from GetValue relate. Reference-equal
        /// values, including both being null, give Int32Value(4). Otherwise a null second value
        /// gives 8, and any other case gives 32. For example, (null, "x") reaches the last branch
        /// and gives 32.
        /// </summary>
        public static StackValue CompareValues(StackValue a, StackValue b)
        {
            // 検証対象の値を取得する
            object _a = a.GetValue();
            object _b = b.GetValue();
            int val = 0;
            // On object operands this is reference equality. Two separately boxed equal numbers,
            // or two distinct equal strings, are not equal here and fall through to the later
            // branches.
            if (_a == _b)
                val = 4;
            else if (_b == null)
                val = 8;
            else
                val = 32;

            return new Int32Value(val);
        }
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }
        public override object GetValue()
        {
            return objectValue;
        }
        /// <summary>
        /// Stores the reference as given, without conversion, so GetValue returns the same object.
        /// </summary>
        public override void SetValue(object val)
        {
            this.objectValue = val;
        }
        public override bool ToBoolean()
        {
            return objectValue != null;
        }
        /// <summary>
        /// Copies only the reference: the new wrapper points at the same object, so changes made
        /// through that object are seen by both wrappers.
        /// </summary>
        public override StackValue Dereference()
        {
            return new ObjectValue(objectValue);
        }
    }

    /// <summary>
    /// ポインタ
    /// </summary>
    private sealed partial class BranchOps : Accessor
    {
        // 要素の型
        private Type elementType;
        // 内部の値
        private StackValue inner;
        // ポインタの値
        private object pointerValue;

        /// <summary>
        /// Numeric reads are delegated to inner, while GetValue returns the boxed pointer instead.
        /// The two views can therefore hold different representations of the same pointer.
        /// </summary>
        public override double AsDouble()
        {
            return inner.AsDouble();
        }
        public override object ConvertTo(Type type, bool checkOverflow)
        {
            return inner.ConvertTo(type, checkOverflow);
        }
        public override sbyte AsSByte()
        {
            return inner.AsSByte();
        }
        public override UIntPtr ToNativeUInt()
        {
            return inner.ToNativeUInt();
        }
        /// <summary>
        /// Pointer.Unbox takes back the raw address boxed by Pointer.Box, so pointerValue must hold
        /// such a box for this call to succeed.
        /// </summary>
        public override unsafe void* ToPointer2()
        {
            return Pointer.Unbox(pointerValue);
        }
        public override ulong AsUInt64()
        {
            return inner.AsUInt64();
        }
        public override object GetValue()
        {
            return pointerValue;
        }
        public override long AsInt64()
        {
            return inner.AsInt64();
        }
        public override Type GetValueType()
        {
            return elementType;
        }
        public override int AsInt32()
        {
            return inner.AsInt32();
        }

        /// <summary>
        /// One operand must be a BranchOps. If a is not one, b is cast, and that cast throws
        /// InvalidCastException when neither operand is a BranchOps. The other operand can be any
        /// StackValue and is read only through its As* members.
        /// </summary>
        public static unsafe StackValue AddPointerValues(StackValue a, StackValue b, bool Checked, bool Unsigned)
        {
            // ポインタ側の値
            BranchOps pointer = (a is BranchOps) ? (BranchOps)a : (BranchOps)b;
            IntPtr address;
            // A pointer reporting TypeCode.UInt32 is added in 32 bits; any other type code uses 64
            // bits. Both operands are read at the chosen width.
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                int sum;
                if (Unsigned)
                {
                    uint ua = a.AsUInt32();
                    uint ub = b.AsUInt32();
                    // Unchecked unsigned addition wraps: 0xFFFFFFF0 + 0x20 gives 0x10, that is 16.
                    // With Checked set, the same sum throws OverflowException.
                    sum = (int)(Checked ? checked(ua + ub) : ua + ub);
                }
                else
                {
                    int ia = a.AsInt32();
                    int ib = b.AsInt32();
                    // Signed 32-bit addition: with Checked set, int.MaxValue + 1 throws
                    // OverflowException; without it, the sum wraps to int.MinValue.
                    sum = Checked ? checked(ia + ib) : ia + ib;
                }
                address = new IntPtr(sum);
            }
            else
            {
                long sum;
                if (Unsigned)
                {
                    ulong ua = a.AsUInt64();
                    ulong ub = b.AsUInt64();
                    // The 64-bit unsigned sum is reinterpreted as long before building the IntPtr.
                    // A result above long.MaxValue therefore becomes a negative long with the same
                    // bits.
                    sum = (long)(Checked ? checked(ua + ub) : ua + ub);
                }
                else
                {
                    long la = a.AsInt64();
                    long lb = b.AsInt64();
                    sum = Checked ? checked(la + lb) : la + lb;
                }
                address = new IntPtr(sum);
            }
            // Reboxes the new address with the original pointer's element type, so the result
            // keeps the same element type as the input pointer.
            object boxed = Pointer.Box(address.ToPointer(), pointer.GetValueType());
            return new BranchOps(boxed, pointer.GetValueType());
        }

        public override ushort AsUInt16()
        {
            return inner.AsUInt16();
        }
        /// <summary>
        /// False only when no boxed pointer object is held; any stored box counts as true.
        /// </summary>
        public override bool ToBoolean()
        {
            return pointerValue != null;
        }
    }
}
