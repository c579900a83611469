/*
 * Wraps single values as StackValue objects that convert themselves to other integer widths, make
 * copies and replace their held value through SetObject. Narrowing conversions are plain casts, so
 * out-of-range values are truncated or reinterpreted rather than rejected, while SetObject goes
 * through System.Convert and can throw. GetKind widens the byte, sbyte and uint items to
 * Int32Value and the ulong item to Int64Value. The pointer item keeps the boxed pointer together
 * with an integer view of its address. Its static add, subtract and compare helpers pick 32- or
 * 64-bit arithmetic from the native pointer size. Both comparison helpers return an Int32Value
 * flag of 1, 64 or 4.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

public partial class NumericValues
{
    private sealed partial class CharValue : StackValue
    {
        public override int AsInt32()
        {
            return this.charValue;
        }
        public override uint AsUInt32()
        {
            return this.charValue;
        }
    }
    
    private sealed partial class ByteItem : StackValue
    {
        private byte byteValue;
        /// <summary>
        /// Returns the field boxed as System.Byte, so callers that test the runtime type see byte,
        /// not int.
        /// </summary>
        public override object GetObject()
        {
            return this.byteValue;
        }
        public override ConvertibleValue GetKind()
        {
            // Zero-extends into an Int32Value; a byte of 200 becomes Int32Value 200.
            int value = this.AsInt32();
            return new Int32Value(value);
        }
        public override sbyte AsSByte()
        {
            // Outside a checked context the cast reinterprets the bits, so 200 becomes -56.
            return (sbyte)this.byteValue;
        }
        public override int AsInt32()
        {
            return this.byteValue;
        }
        public override uint AsUInt32()
        {
            return this.byteValue;
        }
        public override StackValue Duplicate()
        {
            return new ByteItem(this.byteValue);
        }
        public override ushort AsUInt16()
        {
            return this.byteValue;
        }
        public override short AsInt16()
        {
            return this.byteValue;
        }
        public override byte AsByte()
        {
            return this.byteValue;
        }
        /// <summary>
        /// Convert.ToByte throws OverflowException for values outside 0..255, such as 300, and
        /// gives 0 for null.
        /// </summary>
        public override void SetObject(object value)
        {
            this.byteValue = System.Convert.ToByte(value);
        }
    }
    
    private sealed partial class SByteItem : StackValue
    {
        private sbyte sbyteValue;
        public override int AsInt32()
        {
            // Sign-extends, so -1 stays -1 as an int.
            return this.sbyteValue;
        }
        public override StackValue Duplicate()
        {
            return new SByteItem(this.sbyteValue);
        }
        public override object GetObject()
        {
            return this.sbyteValue;
        }
        public override ushort AsUInt16()
        {
            // The cast reinterprets negative values, so -1 becomes 65535.
            return (ushort)this.sbyteValue;
        }
        public override void SetObject(object value)
        {
            this.sbyteValue = System.Convert.ToSByte(value);
        }
        public override short AsInt16()
        {
            return this.sbyteValue;
        }
        public override uint AsUInt32()
        {
            // A negative value wraps, so -1 becomes 4294967295.
            return (uint)this.sbyteValue;
        }
        public override sbyte AsSByte()
        {
            return this.sbyteValue;
        }
        public override byte AsByte()
        {
            // Keeps only the low eight bits, so -1 becomes 255.
            return (byte)this.sbyteValue;
        }
        /// <summary>
        /// The Int32Value is built from the sign-extended value, so -5 stays -5.
        /// </summary>
        public override ConvertibleValue GetKind()
        {
            return new Int32Value(this.AsInt32());
        }
    }
    
    private sealed class UInt32Item : StackValue
    {
        private uint uintValue;
        public override System.Type ResolveType()
        {
            return typeof(uint);
        }
        public override uint AsUInt32()
        {
            return this.uintValue;
        }
        public override StackValue Duplicate()
        {
            return new UInt32Item(this.uintValue);
        }
        public override byte AsByte()
        {
            // Keeps the low eight bits only, so 0x1234 becomes 0x34.
            return (byte)this.uintValue;
        }
        public override ushort AsUInt16()
        {
            return (ushort)this.uintValue;
        }
        public override ConvertibleValue GetKind()
        {
            // The unsigned value is reinterpreted as signed, so 4294967295 becomes Int32Value -1.
            int value = this.AsInt32();
            return new Int32Value(value);
        }
        public override void SetObject(object value)
        {
            this.uintValue = System.Convert.ToUInt32(value);
        }
        public override sbyte AsSByte()
        {
            return (sbyte)this.uintValue;
        }
        public override object GetObject()
        {
            return this.uintValue;
        }
        public override int AsInt32()
        {
            // Values above int.MaxValue wrap, so 3000000000 becomes -1294967296.
            return (int)this.uintValue;
        }
        public override short AsInt16()
        {
            return (short)this.uintValue;
        }
        public UInt32Item(uint value)
        {
            this.uintValue = value;
        }
    }
    
    private sealed class UInt64Item : StackValue
    {
        private ulong ulongValue;
        public override long AsInt64()
        {
            // Values above long.MaxValue wrap to negative, so ulong.MaxValue becomes -1.
            return (long)this.ulongValue;
        }
        public override object GetObject()
        {
            return this.ulongValue;
        }
        public override ulong AsUInt64()
        {
            return this.ulongValue;
        }
        public override short AsInt16()
        {
            return (short)this.ulongValue;
        }
        public override sbyte AsSByte()
        {
            return (sbyte)this.ulongValue;
        }
        public override System.Type ResolveType()
        {
            return typeof(ulong);
        }
        public override void SetObject(object value)
        {
            this.ulongValue = System.Convert.ToUInt64(value);
        }
        public override ushort AsUInt16()
        {
            return (ushort)this.ulongValue;
        }
        public override int AsInt32()
        {
            // Keeps the low 32 bits, so 0x1_0000_0005 becomes 5.
            return (int)this.ulongValue;
        }
        public override ConvertibleValue GetKind()
        {
            // Goes through AsInt64, so the resulting Int64Value is negative for any value with the
            // top bit set.
            long value = this.AsInt64();
            return new Int64Value(value);
        }
        public override uint AsUInt32()
        {
            return (uint)this.ulongValue;
        }
        public override byte AsByte()
        {
            return (byte)this.ulongValue;
        }
        public override StackValue Duplicate()
        {
            return new UInt64Item(this.ulongValue);
        }
        public UInt64Item(ulong value)
        {
            this.ulongValue = value;
        }
    }
    
    /// <summary>
    /// Holds any object reference, and its truth value is only whether that reference is non-null.
    /// </summary>
    private sealed class ArithmeticOperator : ConvertibleValue
    {
        private object objectValue;
        public override object GetObject()
        {
            return this.objectValue;
        }
        public override bool AsBoolean()
        {
            return this.objectValue != null;
        }
        public override System.Type ResolveType()
        {
            return typeof(object);
        }
        /// <summary>
        /// Compares references with ==, not values, so two separately boxed equal numbers count as
        /// different. When both are null or the same object the result is 1. Otherwise it is 64
        /// when right is non-null, and 4 when right is null and left is not.
        /// </summary>
        public static StackValue CompareValues(StackValue left, StackValue right)
        {
            object leftObject = left.GetObject();
            object rightObject = right.GetObject();
            int result;
            if (leftObject == rightObject)
            {
                result = 1;
            }
            else if (rightObject != null)
            {
                result = 64;
            }
            else
            {
                result = 4;
            }
            return new Int32Value(result);
        }
        public override StackValue Duplicate()
        {
            return new ArithmeticOperator(this.objectValue);
        }
        public override void SetObject(object value)
        {
            this.objectValue = value;
        }
        /// <summary>
        /// Reports Object regardless of the runtime type of the held value.
        /// </summary>
        public override System.TypeCode GetTypeCode()
        {
            return System.TypeCode.Object;
        }
        public ArithmeticOperator(object value)
        {
            this.objectValue = value;
        }
    }
    
    private sealed partial class BranchOps : ConvertibleValue
    {
        /// <summary>
        /// The pointer type passed to Pointer.Box when a result of the same type is produced.
        /// </summary>
        private System.Type valueType;
        /// <summary>
        /// Integer view of the address, built by FromPointer in SetObject; every numeric conversion
        /// is delegated to it.
        /// </summary>
        private StackValue inner;
        /// <summary>
        /// The boxed System.Reflection.Pointer, or null.
        /// </summary>
        private object boxed;
        public override float AsSingle()
        {
            return this.inner.AsSingle();
        }
        /// <summary>
        /// At least one operand must be a BranchOps, and left is preferred when both are. If
        /// neither is, the cast of right throws InvalidCastException. Its GetTypeCode picks 32-bit
        /// arithmetic on a 4-byte pointer platform and 64-bit otherwise. With isChecked set,
        /// overflow throws OverflowException; without it the sum wraps.
        /// </summary>
        public static unsafe StackValue AddValues(StackValue left, StackValue right, bool isChecked, bool isUnsigned)
        {
            BranchOps pointer = left as BranchOps ?? (BranchOps)right;
            System.IntPtr address;
            if (pointer.GetTypeCode() == System.TypeCode.UInt32)
            {
                int sum;
                if (isUnsigned)
                {
                    uint leftValue = left.AsUInt32();
                    uint rightValue = right.AsUInt32();
                    // For example, 0xFFFFFFF0 + 0x20 wraps to 0x10 when unchecked and throws when
                    // checked.
                    uint unsignedSum = isChecked ? checked(leftValue + rightValue) : leftValue + rightValue;
                    // Reinterpreted as int because this IntPtr constructor takes an int; the bit
                    // pattern is unchanged.
                    sum = (int)unsignedSum;
                }
                else
                {
                    int leftValue = left.AsInt32();
                    int rightValue = right.AsInt32();
                    sum = isChecked ? checked(leftValue + rightValue) : leftValue + rightValue;
                }
                address = new System.IntPtr(sum);
            }
            else
            {
                long sum;
                if (isUnsigned)
                {
                    ulong leftValue = left.AsUInt64();
                    ulong rightValue = right.AsUInt64();
                    ulong unsignedSum = isChecked ? checked(leftValue + rightValue) : leftValue + rightValue;
                    // Reinterpreted as long for the IntPtr constructor, so addresses above
                    // long.MaxValue keep their bits.
                    sum = (long)unsignedSum;
                }
                else
                {
                    long leftValue = left.AsInt64();
                    long rightValue = right.AsInt64();
                    sum = isChecked ? checked(leftValue + rightValue) : leftValue + rightValue;
                }
                address = new System.IntPtr(sum);
            }

            // The new address is boxed with the pointer operand's type, so the result keeps that
            // operand's pointer type even when the other operand was a plain integer.
            object result = System.Reflection.Pointer.Box(address.ToPointer(), pointer.ResolveType());
            return new BranchOps(result, pointer.ResolveType());
        }
        public static unsafe StackValue SubtractValues(StackValue left, StackValue right, bool isChecked, bool isUnsigned)
        {
            BranchOps pointer = left as BranchOps ?? (BranchOps)right;
            System.IntPtr address;
            if (pointer.GetTypeCode() == System.TypeCode.UInt32)
            {
                int difference;
                if (isUnsigned)
                {
                    uint leftValue = left.AsUInt32();
                    uint rightValue = right.AsUInt32();
                    // Unsigned underflow wraps when unchecked, so 0x10 - 0x20 gives 0xFFFFFFF0;
                    // checked, it throws.
                    uint unsignedDifference = isChecked ? checked(leftValue - rightValue) : leftValue - rightValue;
                    difference = (int)unsignedDifference;
                }
                else
                {
                    int leftValue = left.AsInt32();
                    int rightValue = right.AsInt32();
                    difference = isChecked ? checked(leftValue - rightValue) : leftValue - rightValue;
                }
                address = new System.IntPtr(difference);
            }
            else
            {
                long difference;
                if (isUnsigned)
                {
                    ulong leftValue = left.AsUInt64();
                    ulong rightValue = right.AsUInt64();
                    ulong unsignedDifference = isChecked ? checked(leftValue - rightValue) : leftValue - rightValue;
                    difference = (long)unsignedDifference;
                }
                else
                {
                    long leftValue = left.AsInt64();
                    long rightValue = right.AsInt64();
                    difference = isChecked ? checked(leftValue - rightValue) : leftValue - rightValue;
                }
                address = new System.IntPtr(difference);
            }

            object result = System.Reflection.Pointer.Box(address.ToPointer(), pointer.ResolveType());
            return new BranchOps(result, pointer.ResolveType());
        }
        public override bool AsBoolean()
        {
            // Null boxed value means false; FromPointer maps that same null to address zero.
            return this.boxed != null;
        }
        public override uint AsUInt32()
        {
            return this.inner.AsUInt32();
        }
        public override object ConvertTo(System.Type type, bool isChecked)
        {
            return this.inner.ConvertTo(type, isChecked);
        }
        public override object GetObject()
        {
            return this.boxed;
        }
        public override long AsInt64()
        {
            return this.inner.AsInt64();
        }
        /// <summary>
        /// The copy refers to the same boxed Pointer object and pointer type as this instance.
        /// </summary>
        public override StackValue Duplicate()
        {
            return new BranchOps(this.boxed, this.valueType);
        }
        public override System.Type ResolveType()
        {
            return this.valueType;
        }
        public override int AsInt32()
        {
            return this.inner.AsInt32();
        }
        public override short AsInt16()
        {
            return this.inner.AsInt16();
        }
        public override unsafe void* AsPointer()
        {
            // Pointer.Unbox expects boxed to be a System.Reflection.Pointer.
            return System.Reflection.Pointer.Unbox(this.boxed);
        }
        public override byte AsByte()
        {
            return this.inner.AsByte();
        }
        /// <summary>
        /// Because equality is tested first, the &lt;= branch yields 64 only when left is strictly
        /// less, and 4 means left is greater. For example, with 32-bit values left -1 and right 1
        /// give 64 when signed. The same bits read unsigned are 0xFFFFFFFF against 1 and give 4.
        /// </summary>
        public static StackValue CompareOperands(StackValue left, StackValue right, bool isUnsigned)
        {
            BranchOps pointer = left as BranchOps ?? (BranchOps)right;
            int result;
            if (pointer.GetTypeCode() == System.TypeCode.UInt32)
            {
                if (isUnsigned)
                {
                    uint leftValue = left.AsUInt32();
                    uint rightValue = right.AsUInt32();
                    result = leftValue == rightValue ? 1 : (leftValue <= rightValue ? 64 : 4);
                }
                else
                {
                    int leftValue = left.AsInt32();
                    int rightValue = right.AsInt32();
                    result = leftValue == rightValue ? 1 : (leftValue <= rightValue ? 64 : 4);
                }
            }
            else
            {
                if (isUnsigned)
                {
                    ulong leftValue = left.AsUInt64();
                    ulong rightValue = right.AsUInt64();
                    result = leftValue == rightValue ? 1 : (leftValue <= rightValue ? 64 : 4);
                }
                else
                {
                    long leftValue = left.AsInt64();
                    long rightValue = right.AsInt64();
                    result = leftValue == rightValue ? 1 : (leftValue <= rightValue ? 64 : 4);
                }
            }

            return new Int32Value(result);
        }
        /// <summary>
        /// A null value maps to address zero. The result is an Int32Value on 4-byte pointer
        /// platforms, where ToInt32 cannot overflow, and an Int64Value otherwise.
        /// </summary>
        private static unsafe StackValue FromPointer(object value)
        {
            System.IntPtr address;
            if (value == null)
            {
                address = System.IntPtr.Zero;
            }
            else
            {
                address = new System.IntPtr(System.Reflection.Pointer.Unbox(value));
            }

            if (System.IntPtr.Size == 4)
            {
                return new Int32Value(address.ToInt32());
            }

            return new Int64Value(address.ToInt64());
        }
        public override System.TypeCode GetTypeCode()
        {
            // The reported code tracks the process pointer width, and the arithmetic helpers
            // branch on it.
            if (System.IntPtr.Size != 4)
            {
                return System.TypeCode.UInt64;
            }

            return System.TypeCode.UInt32;
        }
        public override sbyte AsSByte()
        {
            return this.inner.AsSByte();
        }
        public override ulong AsUInt64()
        {
            return this.inner.AsUInt64();
        }
        public override System.IntPtr ToIntPtr()
        {
            return this.inner.ToIntPtr();
        }
        public override System.UIntPtr AsNativeUInt()
        {
            return this.inner.AsNativeUInt();
        }
        public override void SetObject(object value)
        {
            // boxed and inner are both set here, so later conversions and AsPointer describe the
            // same address.
            this.boxed = value;
            this.inner = FromPointer(value);
        }
        public override double AsDouble()
        {
            return this.inner.AsDouble();
        }
        public override ushort AsUInt16()
        {
            return this.inner.AsUInt16();
        }
    }
 
    private sealed partial class ObjectFieldCopier : ConvertibleValue
    {
        private object referenceValue;
        public override void SetObject(object value)
        {
            // Null and boxed value types are accepted; any other object raises ArgumentException
            // and leaves the held value unchanged.
            if (value != null && !(value is ValueType))
            {
                throw new System.ArgumentException();
            }

            this.referenceValue = value;
        }
        public override object GetObject()
        {
            return this.referenceValue;
        }
    }
}
