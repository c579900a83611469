/*
 * Provides the stack-value wrappers the IL interpreter uses for pointers, boxed structs, arrays,
 * references and barrier-guarded access. The pointer wrapper keeps a boxed unmanaged pointer
 * together with an integer view of its address. Its static Add, Subtract and Compare work on that
 * view at the width reported by GetTypeCode, which follows IntPtr.Size. Arithmetic results are
 * boxed again as pointers of the pointer operand's target type. The other wrappers copy boxed
 * structs field by field, share arrays, forward to a target value, or put a full memory barrier
 * around each access to an inner value.
 */
using System;
using System.Collections.Concurrent;
using System.Dynamic;
using System.Linq.Expressions;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
public partial class ILInterpreter
{
    private sealed partial class ComparisonValue : ILInterpreter.EmptyValueReader
    {
        /// <summary>
        /// Either operand may be the pointer and the other a plain integer. Left is tried first; if
        /// left is not a ComparisonValue, right is cast directly, which throws InvalidCastException
        /// when neither is one. For example, on a 64-bit process with a signed subtraction, an
        /// address of 0x1010 minus 0x10 gives a pointer to 0x1000.
        /// </summary>
        public static unsafe ILInterpreter.StackValue Subtract(ILInterpreter.StackValue left, ILInterpreter.StackValue right, bool checkOverflow, bool isUnsigned)
        {
            ILInterpreter.ComparisonValue pointer = (object)left as ILInterpreter.ComparisonValue;
            if (pointer == null)
            {
                pointer = (ILInterpreter.ComparisonValue)right;
            }
            IntPtr intPtr;
            // GetTypeCode returns UInt32 only when IntPtr.Size is 4, so this branch is the 32-bit
            // path and the else branch is the 64-bit path.
            if (pointer.GetTypeCode() == System.TypeCode.UInt32)
            {
                int difference;
                if (isUnsigned)
                {
                    uint leftValue = left.AsUInt32();
                    uint rightValue = right.AsUInt32();
                    // With checkOverflow, 4u - 8u throws OverflowException. Without it, the result
                    // wraps to 0xFFFFFFFC, and the cast to int turns that into -4 before it
                    // becomes an IntPtr.
                    difference = (int)(checkOverflow ? checked(leftValue - rightValue) : (leftValue - rightValue));
                }
                else
                {
                    int leftValue = left.ReadInt32();
                    int rightValue = right.ReadInt32();
                    // The signed path reads both operands as int, so an address above 0x7FFFFFFF
                    // is treated as negative here.
                    difference = checkOverflow ? checked(leftValue - rightValue) : (leftValue - rightValue);
                }
                intPtr = new IntPtr(difference);
            }
            else
            {
                long difference;
                if (isUnsigned)
                {
                    ulong leftValue = left.AsUInt64();
                    ulong rightValue = right.AsUInt64();
                    // An unchecked unsigned wrap is reinterpreted as a signed long. For example, 0
                    // - 1 becomes -1, which the 64-bit IntPtr constructor accepts.
                    difference = (long)(checkOverflow ? checked(leftValue - rightValue) : (leftValue - rightValue));
                }
                else
                {
                    long leftValue = left.AsInt64();
                    long rightValue = right.AsInt64();
                    difference = checkOverflow ? checked(leftValue - rightValue) : (leftValue - rightValue);
                }
                intPtr = new IntPtr(difference);
            }
            // The result is always pointer-typed and uses the pointer operand's target type, even
            // when the pointer was the right operand.
            return new ILInterpreter.ComparisonValue(System.Reflection.Pointer.Box(intPtr.ToPointer(), pointer.GetTargetType()), pointer.GetTargetType());
        }

        /// <summary>
        /// This is the type recorded when the wrapper was built. It is not read from the boxed
        /// pointer.
        /// </summary>
        public override Type GetTargetType()
        {
            return this.valueType;
        }

        /// <summary>
        /// Each numeric conversion delegates to inner, the Int32Value or Int64Value view of the
        /// address that SetValue builds from the boxed pointer.
        /// </summary>
        public override uint AsUInt32()
        {
            return this.inner.AsUInt32();
        }

        /// <summary>
        /// Both representations are refreshed together. The boxed form serves GetValue, AsPointer,
        /// ReadBoolean and Clone, while inner serves the numeric reads, so setting only one would
        /// let them disagree.
        /// </summary>
        public override void SetValue(object value)
        {
            this.boxed = value;
            this.inner = ILInterpreter.ComparisonValue.WrapPointer(value);
        }

        /// <summary>
        /// A null value becomes address zero; anything else is unboxed as a reflection Pointer. The
        /// width of the wrapper follows IntPtr.Size, so it matches the branch GetTypeCode selects
        /// in the arithmetic methods.
        /// </summary>
        private static unsafe ILInterpreter.StackValue WrapPointer(object value)
        {
            IntPtr intPtr;
            if (value == null)
            {
                intPtr = IntPtr.Zero;
            }
            else
            {
                void* pointer = System.Reflection.Pointer.Unbox(value);
                intPtr = new IntPtr(pointer);
            }
            if (IntPtr.Size == 4)
            {
                return new ILInterpreter.Int32Value(intPtr.ToInt32());
            }
            long longValue = intPtr.ToInt64();
            return new ILInterpreter.Int64Value(longValue);
        }

        public override object ChangeType(Type type, bool flag)
        {
            return this.inner.ChangeType(type, flag);
        }

        public override double ReadDouble()
        {
            return this.inner.ReadDouble();
        }

        public override byte AsByte()
        {
            return this.inner.AsByte();
        }

        public override float AsSingle()
        {
            return this.inner.AsSingle();
        }

        public override ulong AsUInt64()
        {
            return this.inner.AsUInt64();
        }

        /// <summary>
        /// This mirrors Subtract with addition. On a 32-bit process, a pointer at 0x1000 plus 4
        /// gives 0x1004. With checkOverflow and isUnsigned set, 0xFFFFFFFF + 1 throws instead of
        /// wrapping to zero.
        /// </summary>
        public static unsafe ILInterpreter.StackValue Add(ILInterpreter.StackValue left, ILInterpreter.StackValue right, bool checkOverflow, bool isUnsigned)
        {
            ILInterpreter.ComparisonValue pointer = (object)left as ILInterpreter.ComparisonValue;
            if (pointer == null)
            {
                pointer = (ILInterpreter.ComparisonValue)right;
            }
            IntPtr intPtr;
            if (pointer.GetTypeCode() == System.TypeCode.UInt32)
            {
                int sum;
                if (isUnsigned)
                {
                    uint leftValue = left.AsUInt32();
                    uint rightValue = right.AsUInt32();
                    sum = (int)(checkOverflow ? checked(leftValue + rightValue) : (leftValue + rightValue));
                }
                else
                {
                    int leftValue = left.ReadInt32();
                    int rightValue = right.ReadInt32();
                    sum = checkOverflow ? checked(leftValue + rightValue) : (leftValue + rightValue);
                }
                intPtr = new IntPtr(sum);
            }
            else
            {
                long sum;
                if (isUnsigned)
                {
                    ulong leftValue = left.AsUInt64();
                    ulong rightValue = right.AsUInt64();
                    sum = (long)(checkOverflow ? checked(leftValue + rightValue) : (leftValue + rightValue));
                }
                else
                {
                    long leftValue = left.AsInt64();
                    long rightValue = right.AsInt64();
                    sum = checkOverflow ? checked(leftValue + rightValue) : (leftValue + rightValue);
                }
                intPtr = new IntPtr(sum);
            }
            return new ILInterpreter.ComparisonValue(System.Reflection.Pointer.Box(intPtr.ToPointer(), pointer.GetTargetType()), pointer.GetTargetType());
        }

        public override ushort AsUInt16()
        {
            return this.inner.AsUInt16();
        }

        public override short AsInt16()
        {
            return this.inner.AsInt16();
        }

        /// <summary>
        /// Truth depends on whether a boxed pointer object is held, not on the address inside it.
        /// </summary>
        public override bool ReadBoolean()
        {
            return this.boxed != null;
        }

        /// <summary>
        /// The copy is built from the same boxed object and target type, so it describes the same
        /// address.
        /// </summary>
        public override ILInterpreter.StackValue Clone()
        {
            return new ILInterpreter.ComparisonValue(this.boxed, this.valueType);
        }

        public override sbyte AsSByte()
        {
            return this.inner.AsSByte();
        }

        /// <summary>
        /// The type code describes the platform pointer width and is what the static arithmetic
        /// methods branch on.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            if (IntPtr.Size != 4)
            {
                return System.TypeCode.UInt64;
            }
            return System.TypeCode.UInt32;
        }

        /// <summary>
        /// This yields -1, 0 or 1 as an Int32Value, chosen by the same width rule as the
        /// arithmetic. For example, on a 32-bit process 0xFFFFFFFF compared with 1 gives 1 when
        /// unsigned. Read as signed, the same bits are -1, so the result is -1.
        /// </summary>
        public static ILInterpreter.StackValue Compare(ILInterpreter.StackValue left, ILInterpreter.StackValue right, bool isUnsigned)
        {
            ILInterpreter.ComparisonValue pointer = (object)left as ILInterpreter.ComparisonValue;
            if (pointer == null)
            {
                pointer = (ILInterpreter.ComparisonValue)right;
            }
            int result;
            if (pointer.GetTypeCode() == System.TypeCode.UInt32)
            {
                if (isUnsigned)
                {
                    uint leftValue = left.AsUInt32();
                    uint rightValue = right.AsUInt32();
                    if (leftValue == rightValue)
                    {
                        result = 0;
                    }
                    else if (leftValue > rightValue)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = -1;
                    }
                }
                else
                {
                    int leftValue = left.ReadInt32();
                    int rightValue = right.ReadInt32();
                    if (leftValue == rightValue)
                    {
                        result = 0;
                    }
                    else if (leftValue > rightValue)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = -1;
                    }
                }
            }
            else if (isUnsigned)
            {
                ulong leftValue = left.AsUInt64();
                ulong rightValue = right.AsUInt64();
                if (leftValue == rightValue)
                {
                    result = 0;
                }
                else if (leftValue > rightValue)
                {
                    result = 1;
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                long leftValue = left.AsInt64();
                long rightValue = right.AsInt64();
                if (leftValue == rightValue)
                {
                    result = 0;
                }
                else if (leftValue > rightValue)
                {
                    result = 1;
                }
                else
                {
                    result = -1;
                }
            }
            return new ILInterpreter.Int32Value(result);
        }

        public override IntPtr AsIntPtr()
        {
            return this.inner.AsIntPtr();
        }

        public override long AsInt64()
        {
            return this.inner.AsInt64();
        }

        /// <summary>
        /// The pointer is unboxed straight from the stored box rather than rebuilt from the integer
        /// view.
        /// </summary>
        public override unsafe void* AsPointer()
        {
            return System.Reflection.Pointer.Unbox(this.boxed);
        }

        public override object GetValue()
        {
            return this.boxed;
        }
    }

    private sealed partial class HandleValue : ILInterpreter.EmptyValueReader
    {
        /// <summary>
        /// This holds null or a boxed value type; SetValue turns away anything else.
        /// </summary>
        private object storedObject;

        public override void SetValue(object value)
        {
            // Null is allowed, but a reference-type instance throws ArgumentException.
            if (value != null && value as ValueType == null)
            {
                throw new ArgumentException();
            }
            this.storedObject = value;
        }

        public override object GetValue()
        {
            return this.storedObject;
        }

        /// <summary>
        /// This produces a separate box so that changes made through the clone do not reach the
        /// original struct. Every instance field, public or not, is copied into a default instance
        /// made by Activator. Fields of reference type still point at the same objects.
        /// </summary>
        public override ILInterpreter.StackValue Clone()
        {
            if (this.storedObject == null)
            {
                // An empty handle clones to another empty handle, because there is no runtime type
                // to instantiate.
                return new ILInterpreter.HandleValue(null);
            }
            Type type = this.storedObject.GetType();
            System.Reflection.FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object copy = System.Activator.CreateInstance(type);
            int index = 0;
            while (index < fields.Length)
            {
                fields[index].SetValue(copy, fields[index].GetValue(this.storedObject));
                index++;
            }
            return new ILInterpreter.HandleValue(copy);
        }
    }

    private sealed class ArrayWrapper : ILInterpreter.EmptyValueReader
    {
        private System.Array arrayValue;

        public override void SetValue(object value)
        {
            // A value that is not an array throws InvalidCastException here; null is stored as is.
            this.arrayValue = (System.Array)value;
        }

        /// <summary>
        /// Only the reference is copied, so both wrappers see writes to the same array elements.
        /// </summary>
        public override ILInterpreter.StackValue Clone()
        {
            return new ILInterpreter.ArrayWrapper(this.arrayValue);
        }

        public override bool ReadBoolean()
        {
            return this.arrayValue != null;
        }

        /// <summary>
        /// This always reports System.Array rather than the concrete array type such as int[].
        /// </summary>
        public override Type GetTargetType()
        {
            return typeof(System.Array);
        }

        public override object GetValue()
        {
            return this.arrayValue;
        }

        public ArrayWrapper(System.Array value)
        {
            this.arrayValue = value;
        }
    }

    private abstract class AlwaysValidWrapper : ILInterpreter.EmptyValueReader
    {
        protected AlwaysValidWrapper()
        {
        }

        /// <summary>
        /// Each subclass reports itself as always valid without checking its contents.
        /// </summary>
        public override bool IsAlwaysValid()
        {
            return true;
        }
    }

    private sealed partial class ReferenceWrapper : ILInterpreter.AlwaysValidWrapper
    {
        /// <summary>
        /// This is the stack value that every read and write is forwarded to, so the wrapper
        /// aliases that storage instead of owning a value.
        /// </summary>
        private ILInterpreter.StackValue target;

        public override Type GetTargetType()
        {
            return this.target.GetTargetType();
        }

        /// <summary>
        /// This is true whenever a target exists, whatever value the target holds.
        /// </summary>
        public override bool ReadBoolean()
        {
            return this.target != null;
        }

        public override void AssignField(System.Reflection.FieldInfo field, object value)
        {
            this.target.AssignField(field, value);
        }

        public override void SetValue(object value)
        {
            this.target.SetValue(value);
        }

        public override object GetValue()
        {
            return this.target.GetValue();
        }

        /// <summary>
        /// The clone shares the same target, so a write through either wrapper is seen by both.
        /// </summary>
        public override ILInterpreter.StackValue Clone()
        {
            return new ILInterpreter.ReferenceWrapper(this.target);
        }
    }

    private sealed partial class BarrierAccessor : ILInterpreter.EmptyValueReader
    {
        /// <summary>
        /// This is the wrapped value. Reads take a full fence after fetching from it, and writes
        /// take one before storing to it, which keeps them from being reordered past neighbouring
        /// memory operations.
        /// </summary>
        private ILInterpreter.StackValue inner;

        public override bool ReadBoolean()
        {
            bool result = this.inner.ReadBoolean();
            Thread.MemoryBarrier();
            return result;
        }

        public override double ReadDouble()
        {
            double result = this.inner.ReadDouble();
            Thread.MemoryBarrier();
            return result;
        }

        /// <summary>
        /// Metadata queries such as this one pass through without a barrier, because they read no
        /// stored value.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            return this.inner.GetTypeCode();
        }

        public override sbyte AsSByte()
        {
            sbyte result = this.inner.AsSByte();
            Thread.MemoryBarrier();
            return result;
        }

        public override object GetValue()
        {
            object result = this.inner.GetValue();
            Thread.MemoryBarrier();
            return result;
        }

        public override byte AsByte()
        {
            byte result = this.inner.AsByte();
            Thread.MemoryBarrier();
            return result;
        }

        /// <summary>
        /// The accessor cannot be copied; any attempt throws InvalidOperationException.
        /// </summary>
        public override ILInterpreter.StackValue Clone()
        {
            throw new System.InvalidOperationException();
        }

        public override void AssignField(System.Reflection.FieldInfo field, object value)
        {
            // The fence comes before the store, so earlier memory operations complete before the
            // field is written.
            Thread.MemoryBarrier();
            this.inner.AssignField(field, value);
        }

        public override bool IsAlwaysValid()
        {
            return this.inner.IsAlwaysValid();
        }

        /// <summary>
        /// A caller asking for a reference gets this accessor back, so later accesses through that
        /// reference still pass through the barriers.
        /// </summary>
        public override ILInterpreter.EmptyValueReader AsReference()
        {
            return this;
        }

        public override int ReadInt32()
        {
            int result = this.inner.ReadInt32();
            Thread.MemoryBarrier();
            return result;
        }

        public override uint AsUInt32()
        {
            uint result = this.inner.AsUInt32();
            Thread.MemoryBarrier();
            return result;
        }

        public override Type GetTargetType()
        {
            return this.inner.GetTargetType();
        }

        public override short AsInt16()
        {
            short result = this.inner.AsInt16();
            Thread.MemoryBarrier();
            return result;
        }

        public override ushort AsUInt16()
        {
            ushort result = this.inner.AsUInt16();
            Thread.MemoryBarrier();
            return result;
        }

        public override void SetValue(object value)
        {
            // The ordering matches AssignField: the fence is placed ahead of the write into the
            // inner value.
            Thread.MemoryBarrier();
            this.inner.SetValue(value);
        }
    }
}
