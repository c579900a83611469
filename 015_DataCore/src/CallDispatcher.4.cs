/*
 * Provides the `CallDispatcher` stack-value kinds that read and write a storage location through
 * one uniform interface: another stack value, a pair of values, an object field, an array element,
 * a method handle, a pointer, a boxed struct or an array reference. Every kind overrides
 * `GetRawValue`/`SetRawValue` and `Clone`, and most also override `GetValueType`, so callers can
 * move values between locations without knowing where they live. Field and array-element kinds
 * route field writes through their owner's `SetFieldValue`, so a boxed struct copy can be stored
 * back into its container. `CompareOp` keeps a boxed pointer together with an integer view of its
 * address, and that view supports pointer subtraction.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class CallDispatcher
{
    /// <summary>
    /// Base for the location kinds in this file; `HasValue` reports true for every subclass that
    /// does not override it.
    /// </summary>
    private abstract class AbstractAccessor : Accessor
    {
        protected AbstractAccessor()
        {
        }

        public override bool HasValue()
        {
            return true;
        }
    }

    /// <summary>
    /// Forwards reads and writes to another stack value. The referenced value is the real storage,
    /// so writes through this accessor change it.
    /// </summary>
    private sealed class LoadArgumentOp : AbstractAccessor
    {
        private CallDispatcher.StackValue inner;

        public LoadArgumentOp(CallDispatcher.StackValue e)
        {
            this.inner = e;
        }

        /// <summary>
        /// True whenever an inner value is referenced; the stored value itself is not inspected.
        /// </summary>
        public override bool ToBoolean()
        {
            return this.inner != null;
        }

        public override object GetRawValue()
        {
            return this.inner.GetRawValue();
        }

        public override System.Type GetValueType()
        {
            return this.inner.GetValueType();
        }

        /// <summary>
        /// The copy references the same inner value, so the original and the clone alias one
        /// location instead of snapshotting it.
        /// </summary>
        public override StackValue Clone()
        {
            return new LoadArgumentOp(this.inner);
        }

        public override void SetFieldValue(System.Reflection.FieldInfo e, object i)
        {
            this.inner.SetFieldValue(e, i);
        }

        public override void SetRawValue(object e)
        {
            this.inner.SetRawValue(e);
        }
    }

    /// <summary>
    /// Decorator that puts a full memory barrier after each read and before each write of the
    /// wrapped value, so these accesses are not reordered with surrounding memory operations on
    /// other threads. `HasValue`, `GetValueType` and `GetTypeCode` only read metadata and are
    /// forwarded without a barrier.
    /// </summary>
    private sealed class ValueWrapper : Accessor
    {
        private CallDispatcher.StackValue wrapped;

        /// <summary>
        /// The barrier comes before the store, so earlier writes become visible no later than this
        /// value does.
        /// </summary>
        public override void SetRawValue(object e)
        {
            System.Threading.Thread.MemoryBarrier();
            this.wrapped.SetRawValue(e);
        }

        public override object GetRawValue()
        {
            // Read first, then barrier, so later reads cannot be moved ahead of this one.
            object o = this.wrapped.GetRawValue();
            System.Threading.Thread.MemoryBarrier();
            return o;
        }

        public override long ToInt64()
        {
            long l = this.wrapped.ToInt64();
            System.Threading.Thread.MemoryBarrier();
            return l;
        }

        public override ushort ToUInt16()
        {
            ushort retVal = this.wrapped.ToUInt16();
            System.Threading.Thread.MemoryBarrier();
            return retVal;
        }

        public override short ToInt16()
        {
            short num4 = this.wrapped.ToInt16();
            System.Threading.Thread.MemoryBarrier();
            return num4;
        }

        public override double ToDouble()
        {
            double num = this.wrapped.ToDouble();
            System.Threading.Thread.MemoryBarrier();
            return num;
        }

        public override bool HasValue()
        {
            return this.wrapped.HasValue();
        }

        public override System.Type GetValueType()
        {
            return this.wrapped.GetValueType();
        }

        public override void SetFieldValue(System.Reflection.FieldInfo e, object i)
        {
            System.Threading.Thread.MemoryBarrier();
            this.wrapped.SetFieldValue(e, i);
        }

        public override sbyte ToSByte()
        {
            sbyte num = this.wrapped.ToSByte();
            System.Threading.Thread.MemoryBarrier();
            return num;
        }

        public override float ToSingle()
        {
            float retVal = this.wrapped.ToSingle();
            System.Threading.Thread.MemoryBarrier();
            return retVal;
        }

        public override ulong ToUInt64()
        {
            ulong num2 = this.wrapped.ToUInt64();
            System.Threading.Thread.MemoryBarrier();
            return num2;
        }

        public override System.TypeCode GetTypeCode()
        {
            return this.wrapped.GetTypeCode();
        }

        public override bool ToBoolean()
        {
            bool flag = this.wrapped.ToBoolean();
            System.Threading.Thread.MemoryBarrier();
            return flag;
        }

        public override int ToInt32()
        {
            int num = this.wrapped.ToInt32();
            System.Threading.Thread.MemoryBarrier();
            return num;
        }

        /// <summary>
        /// Cloning is refused with `InvalidOperationException`. Copies of this accessor are not
        /// allowed, and `ToConstant` hands out the same instance instead.
        /// </summary>
        public override StackValue Clone()
        {
            throw new InvalidOperationException();
        }

        public override Accessor ToConstant()
        {
            return this;
        }

        public override uint ToUInt32()
        {
            uint num2 = this.wrapped.ToUInt32();
            System.Threading.Thread.MemoryBarrier();
            return num2;
        }

        public override byte ToByte()
        {
            byte num = this.wrapped.ToByte();
            System.Threading.Thread.MemoryBarrier();
            return num;
        }
    }

    /// <summary>
    /// Keeps two locations in step: reads come from `head`, and writes go to `head` first and are
    /// then mirrored into `tail`.
    /// </summary>
    private sealed class PairAccessor : AbstractAccessor
    {
        private CallDispatcher.StackValue tail;
        private CallDispatcher.StackValue head;

        public PairAccessor(CallDispatcher.StackValue e, CallDispatcher.StackValue i)
        {
            this.head = e;
            this.tail = i;
        }

        public override bool ToBoolean()
        {
            // True when a `head` location is referenced, whatever value it holds.
            return (this.head != null);
        }

        public override void SetRawValue(object e)
        {
            do
            {
                // `tail` receives `head`'s value after the store rather than the raw argument, so
                // any conversion `head` applies on write also reaches `tail`.
                this.head.SetRawValue(e);
                this.tail.SetRawValue(this.head.GetRawValue());
            }
            while (false);
        }

        public override System.Type GetValueType()
        {
            return this.head.GetValueType();
        }

        public override object GetRawValue()
        {
            return this.head.GetRawValue();
        }

        public override StackValue Clone()
        {
            // Both the clone and the original point to the same two locations.
            return new PairAccessor(this.head, this.tail);
        }
    }

    private sealed partial class FieldAccessor : AbstractAccessor
    {
        private CallDispatcher.StackValue owner;
        private System.Reflection.FieldInfo field;

        /// <summary>
        /// Reads one field of the owner. When the owner is a pointer to a struct, the struct is
        /// first copied out of unmanaged memory with `Marshal.PtrToStructure`, and the field is
        /// then read from that copy.
        /// </summary>
        public override object GetRawValue()
        {
            object instance;
            if (this.owner.GetValueType().IsPointer && this.field.DeclaringType.IsValueType)
                instance = System.Runtime.InteropServices.Marshal.PtrToStructure(this.owner.ToIntPtr(), this.field.DeclaringType);
            else
                instance = this.owner.GetRawValue();
            return this.field.GetValue(instance);
        }

        public override StackValue Clone()
        {
            return new CallDispatcher.FieldAccessor(this.field, this.owner);
        }

        public override System.Type GetValueType()
        {
            return this.field.FieldType;
        }

        public override void SetRawValue(object e)
        {
            do
            {
                // The owner performs the write so that it can store a modified value-type copy
                // back into wherever it lives.
                this.owner.SetFieldValue(this.field, e);
            }
            while (false);
        }
    }

    private sealed partial class ArrayElementAccessor : AbstractAccessor
    {
        private int index;
        private System.Array array;

        /// <summary>
        /// For value-type arrays `Array.GetValue` returns a boxed copy of the element, not a
        /// reference into the array.
        /// </summary>
        public override object GetRawValue()
        {
            return this.array.GetValue(this.index);
        }

        /// <summary>
        /// Sets a field on the element. For a struct element, the field is changed on the boxed
        /// copy, which is then written back into the array slot; without that step the change would
        /// be lost. For a reference-type element, the shared object is changed in place and nothing
        /// is stored back.
        /// </summary>
        public override void SetFieldValue(System.Reflection.FieldInfo e, object i)
        {
            object key = this.GetRawValue();

            e.SetValue(key, i);
            if (key is ValueType)
            {
                this.SetRawValue(key);
            }
        }

        public override StackValue Clone()
        {
            return new ArrayElementAccessor(this.array, this.index);
        }

        public override System.Type GetValueType()
        {
            Type type = this.array.GetType().GetElementType();
            return type;
        }

        /// <summary>
        /// `Array.SetValue` does not narrow numbers. The value is therefore converted to the
        /// element type for `char` and the integer types. For example, the `int` 65 stored into a
        /// `char[]` becomes 'A', while 300 stored into a `byte[]` makes `Convert.ToByte` throw
        /// `OverflowException`. Booleans, floating-point values, strings and objects are passed
        /// through unchanged.
        /// </summary>
        public override void SetRawValue(object e)
        {
            Type type = this.array.GetType().GetElementType();
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Char:
                    e = Convert.ToChar(e);
                    break;

                case TypeCode.SByte:
                    e = Convert.ToSByte(e);
                    break;

                case TypeCode.Byte:
                    e = Convert.ToByte(e);
                    break;

                case TypeCode.Int16:
                    e = Convert.ToInt16(e);
                    break;

                case TypeCode.UInt16:
                    e = Convert.ToUInt16(e);
                    break;

                case TypeCode.Int32:
                    e = Convert.ToInt32(e);
                    break;

                case TypeCode.UInt32:
                    e = Convert.ToUInt32(e);
                    break;

                case TypeCode.Int64:
                    e = Convert.ToInt64(e);
                    break;

                case TypeCode.UInt64:
                    e = Convert.ToUInt64(e);
                    break;
            }
            this.array.SetValue(e, this.index);
        }
    }

    private sealed partial class MethodAccessor : Accessor
    {
        /// <summary>
        /// Holds a method reference as the stack value, for example for a function-pointer load.
        /// </summary>
        private System.Reflection.MethodBase method;

        public override bool ToBoolean()
        {
            return (this.method != null);
        }

        public override void SetRawValue(object e)
        {
            do
            {
                // A non-`MethodBase` argument fails this cast with `InvalidCastException`.
                this.method = ((System.Reflection.MethodBase)e);
            }
            while (false);
        }

        /// <summary>
        /// Returns the native entry point of the method's code via
        /// `RuntimeMethodHandle.GetFunctionPointer`.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            return this.method.MethodHandle.GetFunctionPointer();
        }

        public override object GetRawValue()
        {
            return this.method;
        }

        public override System.Type GetValueType()
        {
            return typeof(System.Reflection.MethodBase);
        }

        public override StackValue Clone()
        {
            return new CallDispatcher.MethodAccessor(this.method);
        }
    }

    private sealed partial class CompareOp : Accessor
    {
        /// <summary>
        /// Pointer value: `pointerValue` holds the boxed pointer, and `inner` holds its address as
        /// a 32- or 64-bit integer, which every numeric conversion reads from.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            return this.inner.ToIntPtr();
        }

        public override void SetRawValue(object e)
        {
            do
            {
                this.pointerValue = e;
                // `inner` is rebuilt on each write so that the integer view always matches the
                // stored pointer.
                this.inner = CreateWrapper(e);
            }
            while (false);
        }

        public override System.TypeCode GetTypeCode()
        {
            // The type code follows the process pointer width: `UInt32` in a 32-bit process and
            // `UInt64` in a 64-bit one.
            if (IntPtr.Size == 4)
            {
                return System.TypeCode.UInt32;
            }
            return System.TypeCode.UInt64;
        }

        public override StackValue Clone()
        {
            return new CompareOp(this.pointerValue, this.targetType);
        }

        public override uint ToUInt32()
        {
            return this.inner.ToUInt32();
        }

        public override long ToInt64()
        {
            return this.inner.ToInt64();
        }

        public override object GetRawValue()
        {
            return this.pointerValue;
        }

        public override byte ToByte()
        {
            return this.inner.ToByte();
        }

        public override ulong ToUInt64()
        {
            return this.inner.ToUInt64();
        }

        /// <summary>
        /// Unboxes the pointer, or uses address zero when `e` is null, and wraps the address as an
        /// `Int32Value` or `Int64Value` sized to `IntPtr.Size`.
        /// </summary>
        private static unsafe CallDispatcher.StackValue CreateWrapper(object e)
        {
            void* pointer;
            if ((e != null))
                pointer = System.Reflection.Pointer.Unbox(e);
            else
                pointer = (void*)IntPtr.Zero;

            IntPtr ptr = new IntPtr(pointer);
            if ((IntPtr.Size == 4))
            {
                return new CallDispatcher.Int32Value(ptr.ToInt32());
            }
            return new CallDispatcher.Int64Value(ptr.ToInt64());
        }

        public override ushort ToUInt16()
        {
            return this.inner.ToUInt16();
        }

        /// <summary>
        /// Subtracts two operands where at least one is a `CompareOp`. The left operand is chosen
        /// when it is one; otherwise the right is cast and must be one. The difference is computed
        /// at pointer width, and the result is boxed as a pointer of that operand's value type.
        /// </summary>
        public static unsafe CallDispatcher.StackValue Subtract(CallDispatcher.StackValue left, CallDispatcher.StackValue right, bool checkOverflow, bool unsigned)
        {
            CallDispatcher.CompareOp pointer = left is CallDispatcher.CompareOp ? (CallDispatcher.CompareOp)left : (CallDispatcher.CompareOp)right;
            IntPtr result;

            if (pointer.GetTypeCode() == System.TypeCode.UInt32)
            {
                int difference;
                if (unsigned)
                {
                    uint num = left.ToUInt32();
                    uint num2 = right.ToUInt32();
                    // Unsigned subtraction wraps around and is then reinterpreted as signed. For
                    // example, 5 - 7 gives 0xFFFFFFFE, which becomes -2. When `checkOverflow` is
                    // set, the `checked` subtraction throws `OverflowException` instead.
                    difference = (int)(checkOverflow ? checked(num - num2) : (num - num2));
                }
                else
                {
                    int num4 = left.ToInt32();
                    int num5 = right.ToInt32();
                    difference = checkOverflow ? checked(num4 - num5) : (num4 - num5);
                }
                result = new IntPtr(difference);
            }
            else
            {
                long difference;
                if (unsigned)
                {
                    ulong num10 = left.ToUInt64();
                    ulong num11 = right.ToUInt64();
                    difference = (long)(checkOverflow ? checked(num10 - num11) : (num10 - num11));
                }
                else
                {
                    long num7 = left.ToInt64();
                    long num8 = right.ToInt64();
                    difference = checkOverflow ? checked(num7 - num8) : (num7 - num8);
                }
                result = new IntPtr(difference);
            }

            // The integer difference is turned back into an address and boxed as a pointer of the
            // chosen operand's type, so the result is again a `CompareOp`.
            return new CallDispatcher.CompareOp(System.Reflection.Pointer.Box(result.ToPointer(), pointer.GetValueType()), pointer.GetValueType());
        }
    }

    private sealed partial class FieldCopier : Accessor
    {
        /// <summary>
        /// Boxed struct instance, or null; the setter rejects anything else.
        /// </summary>
        private object boxedValue;

        public override object GetRawValue()
        {
            return this.boxedValue;
        }

        /// <summary>
        /// Deep-copies one level. A fresh instance of the same runtime type is created, and every
        /// public and non-public instance field is copied across, so the clone's box does not share
        /// state with this one. Fields that hold references still point to the same objects. When
        /// `boxedValue` is null, the clone also holds null.
        /// </summary>
        public override StackValue Clone()
        {
            FieldInfo info;
            object newInstance = null;
            if (this.boxedValue != null)
            {
                Type type = this.boxedValue.GetType();

                FieldInfo[] fields = type.GetFields((BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance));

                newInstance = Activator.CreateInstance(type);

                FieldInfo[] infoArray2 = fields;

                for (int i = 0; i < infoArray2.Length; i++)
                {
                    info = infoArray2[i];
                    info.SetValue(newInstance, info.GetValue(this.boxedValue));
                }
            }
            return new FieldCopier(newInstance);
        }

        public override void SetRawValue(object e)
        {
            while (true)
            {
                // Null and boxed value types are accepted. Any other object throws
                // `ArgumentException`, and `boxedValue` is left unchanged.
                if (e == null)
                    break;
                if (e as ValueType != null)
                    break;
                throw new ArgumentException();
            }
            this.boxedValue = e;
        }

        public override System.Type GetValueType()
        {
            // Reports the general `ValueType`, not the concrete struct type of `boxedValue`.
            return typeof(ValueType);
        }
    }

    private sealed partial class ArrayCreation : Accessor
    {
        /// <summary>
        /// Holds an array reference.
        /// </summary>
        private System.Array array;

        public override object GetRawValue()
        {
            return this.array;
        }

        public override void SetRawValue(object e)
        {
            do
            {
                // Non-array values fail this cast with `InvalidCastException`.
                this.array = ((System.Array)e);
            }
            while (false);
        }

        public override System.Type GetValueType()
        {
            return typeof(System.Array);
        }

        public override StackValue Clone()
        {
            // The clone shares the same array object, so writes to elements through either one are
            // visible through both.
            return new CallDispatcher.ArrayCreation(this.array);
        }

        /// <summary>
        /// True only when an array is held.
        /// </summary>
        public override bool ToBoolean()
        {
            return (this.array != null);
        }
    }
}
