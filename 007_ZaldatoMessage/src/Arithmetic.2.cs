/*
 * Defines nested stack-value classes of Arithmetic that either compute with pointer operands or
 * forward reads and writes to some underlying storage. Pointer subtraction and comparison pick
 * 32-bit or 64-bit arithmetic from the pointer operand's type code. They return a new PointerValue
 * or an Int32Value of flags. Wrapper classes route reads through a target and send writes back to
 * their owner, so a change made to a value-type copy reaches the real storage. Unwrap usually
 * builds a new wrapper over the same target; HandleValue instead copies its boxed struct, and
 * VolatileAccessor refuses.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class Arithmetic
{
    #region PointerValue

    private sealed partial class PointerValue : AccessorBase
    {
        /// <summary>
        /// 指针减法
        /// </summary>
        /// <param name="a">被减数</param>
        /// <param name="b">减数</param>
        /// <param name="checked">是否检查溢出</param>
        /// <param name="isUnsigned">是否无符号</param>
        /// <returns>result</returns>
        public static unsafe StackValue SubtractPointers(StackValue a, StackValue b, bool @checked, bool isUnsigned)
        {
            // Whichever operand is the PointerValue decides the width and the result type; if
            // neither is one, the cast of b throws InvalidCastException.
            PointerValue pointer = a is PointerValue ? (PointerValue)a : (PointerValue)b;
            IntPtr result;
            // A UInt32 type code selects 32-bit arithmetic; every other code falls to the 64-bit
            // branch.
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                int difference;
                if (isUnsigned)
                {
                    uint left = a.AsUInt32();
                    uint right = b.AsUInt32();
                    // With checked set, left smaller than right throws OverflowException;
                    // unchecked wraps, e.g. 2 - 5 gives 0xFFFFFFFD, which the next line
                    // reinterprets as -3.
                    uint value = @checked ? checked(left - right) : unchecked(left - right);
                    difference = unchecked((int)value);
                }
                else
                {
                    int left = a.AsInt32();
                    int right = b.AsInt32();
                    // Signed overflow, such as int.MinValue - 1, throws only when checked is set;
                    // otherwise it wraps to int.MaxValue.
                    difference = @checked ? checked(left - right) : unchecked(left - right);
                }
                result = new IntPtr(difference);
            }
            else
            {
                long difference;
                if (isUnsigned)
                {
                    ulong left = a.AsUInt64();
                    ulong right = b.AsUInt64();
                    ulong value = @checked ? checked(left - right) : unchecked(left - right);
                    // Same wrap-then-reinterpret as the 32-bit path, so an unchecked 0 - 1 yields
                    // -1 as a signed offset.
                    difference = unchecked((long)value);
                }
                else
                {
                    long left = a.AsInt64();
                    long right = b.AsInt64();
                    difference = @checked ? checked(left - right) : unchecked(left - right);
                }
                result = new IntPtr(difference);
            }
            // The difference is boxed as a raw pointer typed like the pointer operand, so pointer
            // minus integer stays a pointer of the same type.
            return new PointerValue(Pointer.Box(result.ToPointer(), pointer.GetValueType()), pointer.GetValueType());
        }

        /// <summary>
        /// Numeric reads are answered by the wrapped inner value rather than by the boxed pointer.
        /// </summary>
        public override float AsSingle()
        {
            return this.inner.AsSingle();
        }

        public override StackValue Unwrap()
        {
            // The new instance shares the same boxed pointer object and type; no memory it points
            // to is copied.
            return new PointerValue(this.boxedValue, this.pointerType);
        }

        /// <summary>
        /// 比较两个值，返回比较标志
        /// </summary>
        /// <param name="a">比较对象</param>
        /// <param name="b">被比较对象</param>
        /// <param name="isUnsigned">是否无符号</param>
        /// <returns>小于为4，相等为16，大于为32</returns>
        public static StackValue SubtractValues(StackValue a, StackValue b, bool isUnsigned)
        {
            // Distinct bits let a caller test a mask, e.g. (flags & (less | equal)) for "less or
            // equal".
            const int less = 4;
            const int equal = 16;
            const int greater = 32;

            // Operands are compared at the pointer operand's width. For example, unsigned 32-bit 1
            // versus 0xFFFFFFFF gives less (4), while the signed path reads the right side as -1
            // and gives greater (32).
            PointerValue pointer = a is PointerValue ? (PointerValue)a : (PointerValue)b;
            int flags;
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                if (isUnsigned)
                {
                    uint left = a.AsUInt32();
                    uint right = b.AsUInt32();
                    flags = left == right ? equal : (left < right ? less : greater);
                }
                else
                {
                    int left = a.AsInt32();
                    int right = b.AsInt32();
                    flags = left == right ? equal : (left < right ? less : greater);
                }
            }
            else
            {
                if (isUnsigned)
                {
                    ulong left = a.AsUInt64();
                    ulong right = b.AsUInt64();
                    flags = left == right ? equal : (left < right ? less : greater);
                }
                else
                {
                    long left = a.AsInt64();
                    long right = b.AsInt64();
                    flags = left == right ? equal : (left < right ? less : greater);
                }
            }
            // The flags come back as a plain Int32Value, not as a pointer.
            return new Int32Value(flags);
        }

        public override ulong AsUInt64()
        {
            return this.inner.AsUInt64();
        }

        public override UIntPtr GetUIntPtr()
        {
            return this.inner.GetUIntPtr();
        }
    }

    #endregion

    #region HandleValue

    private sealed partial class HandleValue : AccessorBase
    {
        /// <summary>
        /// Holds a boxed value type or null; SetRaw rejects anything else.
        /// </summary>
        private object value;

        public override Type GetValueType()
        {
            // Reports ValueType whatever struct is boxed, so callers cannot learn the concrete
            // type from this.
            return typeof(ValueType);
        }

        /// <summary>
        /// 复制装箱的值类型
        /// </summary>
        /// <returns>副本</returns>
        public override StackValue Unwrap()
        {
            // Makes a shallow copy: a fresh instance of the same struct type gets every instance
            // field, public and non-public, copied one level deep, and reference-typed fields
            // still point at the same objects. A null value stays null.
            object copy = null;
            if (this.value != null)
            {
                Type type = this.value.GetType();
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                copy = Activator.CreateInstance(type);
                for (int i = 0; i < fields.Length; i++)
                {
                    FieldInfo field = fields[i];
                    // SetValue on the boxed copy changes that box in place, which is why copy is
                    // kept as object rather than unboxed.
                    field.SetValue(copy, field.GetValue(this.value));
                }
            }
            return new HandleValue(copy);
        }

        public override object GetValue()
        {
            return this.value;
        }

        public override void SetRaw(object value)
        {
            // Null is accepted; any reference-type value throws ArgumentException.
            if (value != null && !(value is ValueType))
                throw new ArgumentException();
            this.value = value;
        }
    }

    #endregion

    #region ArrayAccessor

    private sealed partial class ArrayAccessor : AccessorBase
    {
        private Array array;

        public override object GetValue()
        {
            return this.array;
        }

        public override StackValue Unwrap()
        {
            // The new accessor shares the same array reference; elements are not cloned.
            return new ArrayAccessor(this.array);
        }

        public override void SetRaw(object value)
        {
            // A non-array value throws InvalidCastException here, while null is stored as is.
            this.array = (Array)value;
        }

        public override bool AsBoolean()
        {
            // Truthiness means only that an array is present, not anything about its contents.
            return this.array != null;
        }
    }

    #endregion

    #region Accessor

    /// <summary>
    /// Base for accessors that always report a value, whatever the target actually holds.
    /// </summary>
    private abstract class Accessor : AccessorBase
    {
        public override bool HasValue()
        {
            return true;
        }
    }

    #endregion

    #region ArgumentValue

    private sealed partial class ArgumentValue : Accessor
    {
        private StackValue inner;

        public override StackValue Unwrap()
        {
            // The copy wraps the same inner value, so writes through either one reach the same
            // target.
            return new ArgumentValue(this.inner);
        }

        public override void SetRaw(object value)
        {
            this.inner.SetRaw(value);
        }

        public override void SetFieldValue(FieldInfo field, object value)
        {
            this.inner.SetFieldValue(field, value);
        }

        public override bool AsBoolean()
        {
            // Tests only that an inner value exists, not the inner value's own truth.
            return this.inner != null;
        }

        public override object GetValue()
        {
            return this.inner.GetValue();
        }

        public override Type GetValueType()
        {
            return this.inner.GetValueType();
        }
    }

    #endregion

    #region VolatileAccessor

    /// <summary>
    /// Every typed read fetches from the inner value and then issues a full memory barrier, so
    /// later memory accesses cannot move ahead of the read. Writes issue the barrier first, so
    /// earlier accesses complete before the store. Metadata queries (type code, value type,
    /// HasValue) forward with no barrier.
    /// </summary>
    private sealed class VolatileAccessor : AccessorBase
    {
        private StackValue inner;

        public override short AsInt16()
        {
            short value = this.inner.AsInt16();
            Thread.MemoryBarrier();
            return value;
        }

        public override float AsSingle()
        {
            float value = this.inner.AsSingle();
            Thread.MemoryBarrier();
            return value;
        }

        public override bool AsBoolean()
        {
            bool value = this.inner.AsBoolean();
            Thread.MemoryBarrier();
            return value;
        }

        public override uint AsUInt32()
        {
            uint value = this.inner.AsUInt32();
            Thread.MemoryBarrier();
            return value;
        }

        public override ulong AsUInt64()
        {
            ulong value = this.inner.AsUInt64();
            Thread.MemoryBarrier();
            return value;
        }

        public override byte AsByte()
        {
            byte value = this.inner.AsByte();
            Thread.MemoryBarrier();
            return value;
        }

        public override object GetValue()
        {
            object value = this.inner.GetValue();
            Thread.MemoryBarrier();
            return value;
        }

        public override void SetFieldValue(FieldInfo field, object value)
        {
            // The barrier comes before the store so prior memory operations are visible before
            // this write.
            Thread.MemoryBarrier();
            this.inner.SetFieldValue(field, value);
        }

        public override ushort AsUInt16()
        {
            ushort value = this.inner.AsUInt16();
            Thread.MemoryBarrier();
            return value;
        }

        public override StackValue Unwrap()
        {
            // A volatile access cannot be duplicated; any Unwrap attempt throws
            // InvalidOperationException.
            throw new InvalidOperationException();
        }

        public override double AsDouble()
        {
            double value = this.inner.AsDouble();
            Thread.MemoryBarrier();
            return value;
        }

        public override sbyte AsSByte()
        {
            sbyte value = this.inner.AsSByte();
            Thread.MemoryBarrier();
            return value;
        }

        public override long AsInt64()
        {
            long value = this.inner.AsInt64();
            Thread.MemoryBarrier();
            return value;
        }

        public override TypeCode GetTypeCode()
        {
            return this.inner.GetTypeCode();
        }

        public override int AsInt32()
        {
            int value = this.inner.AsInt32();
            Thread.MemoryBarrier();
            return value;
        }

        public override AccessorBase AsConstant()
        {
            // Returns itself, so the barrier-wrapping behaviour is kept when a constant view is
            // requested.
            return this;
        }

        public override Type GetValueType()
        {
            return this.inner.GetValueType();
        }

        public override bool HasValue()
        {
            return this.inner.HasValue();
        }

        public override void SetRaw(object value)
        {
            Thread.MemoryBarrier();
            this.inner.SetRaw(value);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="inner">被保护的值</param>
        public VolatileAccessor(StackValue inner)
        {
            this.inner = inner;
        }
    }

    #endregion

    #region PairAccessor

    /// <summary>
    /// Reads come from reader. A write goes to reader first, then whatever reader now holds is
    /// copied into writer. This keeps the two in step, including any conversion reader applied
    /// while storing.
    /// </summary>
    private sealed class PairAccessor : Accessor
    {
        private StackValue writer;
        private StackValue reader;

        public override void SetRaw(object value)
        {
            this.reader.SetRaw(value);
            this.writer.SetRaw(this.reader.GetValue());
        }

        public override bool AsBoolean()
        {
            // Truth reflects only whether a reader target is set.
            return this.reader != null;
        }

        public override StackValue Unwrap()
        {
            // Arguments are passed in constructor order (reader, writer), so the duplicate keeps
            // the same roles.
            return new PairAccessor(this.reader, this.writer);
        }

        public override Type GetValueType()
        {
            return this.reader.GetValueType();
        }

        public override object GetValue()
        {
            return this.reader.GetValue();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="reader">读取目标</param>
        /// <param name="writer">写入目标</param>
        public PairAccessor(StackValue reader, StackValue writer)
        {
            this.reader = reader;
            this.writer = writer;
        }
    }

    #endregion

    #region FieldAccessor

    private sealed class FieldAccessor : Accessor
    {
        private StackValue owner;
        private FieldInfo field;

        public override object GetValue()
        {
            object target;
            // When the owner is a pointer and the field belongs to a struct, the struct is
            // marshalled out of unmanaged memory at the owner's address. The field is then read
            // from that copy; otherwise the owner's managed object is used.
            if (this.owner.GetValueType().IsPointer && this.field.DeclaringType.IsValueType)
                target = Marshal.PtrToStructure(this.owner.AsIntPtr(), this.field.DeclaringType);
            else
                target = this.owner.GetValue();
            // FieldInfo.GetValue on the chosen target; a static field would ignore the target.
            return this.field.GetValue(target);
        }

        public override Type GetValueType()
        {
            return this.field.FieldType;
        }

        /// <summary>
        /// The write is delegated to the owner so that an owner holding a value-type copy can store
        /// the modified struct back.
        /// </summary>
        public override void SetRaw(object value)
        {
            // The owner decides how to apply the field write, e.g. an array element writes the
            // changed box back into its array.
            this.owner.SetFieldValue(this.field, value);
        }

        public override StackValue Unwrap()
        {
            // Constructor order is field then owner, so the duplicate keeps the same field and the
            // same owner target.
            return new FieldAccessor(this.field, this.owner);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="field">字段信息</param>
        /// <param name="owner">对象主体</param>
        public FieldAccessor(FieldInfo field, StackValue owner)
        {
            this.field = field;
            this.owner = owner;
        }
    }

    #endregion

    #region ArrayElementAccessor

    private sealed partial class ArrayElementAccessor : Accessor
    {
        private int index;
        private Array array;

        public override void SetFieldValue(FieldInfo field, object value)
        {
            // For value-type elements GetValue returns a boxed copy. The field is set on that box,
            // and the box is then written back through SetRaw, or the change would be lost.
            // Reference elements are modified in place, so no write-back is needed.
            object element = GetValue();
            field.SetValue(element, value);
            if (element is ValueType)
                SetRaw(element);
        }

        public override StackValue Unwrap()
        {
            return new ArrayElementAccessor(this.array, this.index);
        }

        public override Type GetValueType()
        {
            // Uses the array's declared element type, not the runtime type of the stored element.
            return this.array.GetType().GetElementType();
        }

        public override object GetValue()
        {
            // Array.GetValue with a single index; an index outside the array's bounds throws
            // IndexOutOfRangeException.
            return this.array.GetValue(this.index);
        }
    }

    #endregion
}
