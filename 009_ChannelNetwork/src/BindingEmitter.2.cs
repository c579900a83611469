/*
 * These nested accessors put one interface over many kinds of value locations: array elements,
 * fields, raw pointers, IntPtr and UIntPtr values, enums and method handles. Callers read and
 * write them through GetRaw/SetRaw and the numeric To* conversions. The IntPtr, UIntPtr and enum
 * wrappers keep the raw value next to an IntValue or LongValue mirror, which SetRaw rebuilds, and
 * they route conversions through that mirror. BarrierAccessor wraps another StackValue and adds
 * full memory fences around its reads and writes. Field writes on value types go back through the
 * owning accessor, so modified struct copies are stored again.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class BindingEmitter
{
    private sealed partial class BarrierAccessor : BindingEmitter.AccessorBase
    {
        /// <summary>
        /// The overrides in this class forward to the wrapped value and add fences only around data
        /// reads and writes.
        /// </summary>
        public BarrierAccessor(BindingEmitter.StackValue value)
        {
            this.target = value;
        }

        public override void SetRaw(object value)
        {
            // The full fence comes before the store, so memory operations this thread did earlier
            // cannot be moved past the write.
            Thread.MemoryBarrier();
            this.target.SetRaw(value);
        }

        /// <summary>
        /// Type and null queries pass straight through without any fence.
        /// </summary>
        public override bool IsNull() => this.target.IsNull();

        public override long ToInt642()
        {
            long result = this.target.ToInt642();
            // The fence comes after the load, so later reads and writes cannot be moved ahead of
            // it.
            Thread.MemoryBarrier();
            return result;
        }

        public override void SetFieldValue(FieldInfo field, object value)
        {
            // Field writes are fenced in the same way as SetRaw, before the store.
            Thread.MemoryBarrier();
            this.target.SetFieldValue(field, value);
        }

        public override Type GetValueType() => this.target.GetValueType();

        public override uint ToUInt32()
        {
            uint result = this.target.ToUInt32();
            Thread.MemoryBarrier();
            return result;
        }

        public override sbyte ToSByte()
        {
            sbyte result = this.target.ToSByte();
            Thread.MemoryBarrier();
            return result;
        }

        public override byte ToByte()
        {
            byte result = this.target.ToByte();
            Thread.MemoryBarrier();
            return result;
        }

        public override ulong ToUInt64()
        {
            ulong result = this.target.ToUInt64();
            Thread.MemoryBarrier();
            return result;
        }

        public override bool ToBoolean()
        {
            bool result = this.target.ToBoolean();
            Thread.MemoryBarrier();
            return result;
        }

        /// <summary>
        /// A fenced value cannot be duplicated: Copy throws InvalidOperationException. ToTypedValue
        /// returns the wrapper itself, so the fences stay in force.
        /// </summary>
        public override BindingEmitter.StackValue Copy() => throw new InvalidOperationException();

        public override BindingEmitter.AccessorBase ToTypedValue() => this;

        public override int ToInt32()
        {
            int result = this.target.ToInt32();
            Thread.MemoryBarrier();
            return result;
        }

        public override TypeCode GetTypeCode() => this.target.GetTypeCode();

        public override ushort ToUInt16()
        {
            ushort result = this.target.ToUInt16();
            Thread.MemoryBarrier();
            return result;
        }
    }

    private sealed partial class PairOperand : BindingEmitter.ElementAccessorBase
    {
        /// <summary>
        /// Reads, the reported type and GetRaw all come from primary. Secondary only receives
        /// mirrored writes.
        /// </summary>
        private BindingEmitter.StackValue secondary;
        private BindingEmitter.StackValue primary;

        public override Type GetValueType() => this.primary.GetValueType();

        public override object GetRaw() => this.primary.GetRaw();

        /// <summary>
        /// This is true whenever a primary operand object exists, whatever value it currently
        /// holds.
        /// </summary>
        public override bool ToBoolean() => this.primary != null;

        /// <summary>
        /// The copy refers to the same two operand objects, so writes through it reach the same
        /// locations.
        /// </summary>
        public override BindingEmitter.StackValue Copy() => (BindingEmitter.StackValue) new BindingEmitter.PairOperand(this.primary, this.secondary);

        public override void SetRaw(object value)
        {
            // Primary is written first, and then secondary gets what primary reports back. If
            // primary converts the value on storing it, secondary receives the converted form, not
            // the original argument.
            this.primary.SetRaw(value);
            this.secondary.SetRaw(this.primary.GetRaw());
        }
    }

    /// <summary>
    /// Represents one field of an object or struct that is reached through another accessor, the
    /// owner.
    /// </summary>
    private sealed class FieldAccessor : BindingEmitter.ElementAccessorBase
    {
        private BindingEmitter.StackValue accessor;
        private FieldInfo fieldInfo;

        public FieldAccessor(FieldInfo field, BindingEmitter.StackValue accessor)
        {
            this.fieldInfo = field;
            this.accessor = accessor;
        }

        public override Type GetValueType() => this.fieldInfo.FieldType;

        public override object GetRaw()
        {
            object instance;
            // When the owner holds a pointer and the field belongs to a struct, the struct is
            // copied out of unmanaged memory at that address. For example, a pointer to a Point
            // gives a boxed Point copy, and GetValue then reads X from that copy.
            if (this.accessor.GetValueType().IsPointer && this.fieldInfo.DeclaringType.IsValueType)
                instance = Marshal.PtrToStructure(this.accessor.ToIntPtr(), this.fieldInfo.DeclaringType);
            else
                instance = this.accessor.GetRaw();
            return this.fieldInfo.GetValue(instance);
        }

        /// <summary>
        /// Writes go through the owner's SetFieldValue, not FieldInfo.SetValue. This lets the owner
        /// store a changed struct copy back, as ArrayElementAccessor does.
        /// </summary>
        public override void SetRaw(object value) => this.accessor.SetFieldValue(this.fieldInfo, value);

        /// <summary>
        /// The copy shares the same owner accessor, so both copies address the same storage.
        /// </summary>
        public override BindingEmitter.StackValue Copy() => (BindingEmitter.StackValue) new BindingEmitter.FieldAccessor(this.fieldInfo, this.accessor);
    }

    private sealed class ArrayElementAccessor : BindingEmitter.ElementAccessorBase
    {
        private int index;
        private Array array;

        public ArrayElementAccessor(Array array, int index)
        {
            this.array = array;
            this.index = index;
        }

        public override Type GetValueType() => this.array.GetType().GetElementType();

        public override void SetRaw(object value)
        {
            // Array.SetValue does not narrow integral values, so the value is first converted to
            // the element's exact primitive type. For example, an Int32 65 stored into a char[]
            // becomes 'A'. An Int32 300 stored into a byte[] makes Convert.ToByte throw
            // OverflowException. Elements of any other type code receive the value unchanged.
            switch (Type.GetTypeCode(this.array.GetType().GetElementType()))
            {
                case TypeCode.Char:
                    value = Convert.ToChar(value);
                    break;
                case TypeCode.SByte:
                    value = Convert.ToSByte(value);
                    break;
                case TypeCode.Byte:
                    value = Convert.ToByte(value);
                    break;
                case TypeCode.Int16:
                    value = Convert.ToInt16(value);
                    break;
                case TypeCode.UInt16:
                    value = Convert.ToUInt16(value);
                    break;
                case TypeCode.Int32:
                    value = Convert.ToInt32(value);
                    break;
                case TypeCode.UInt32:
                    value = Convert.ToUInt32(value);
                    break;
                case TypeCode.Int64:
                    value = Convert.ToInt64(value);
                    break;
                case TypeCode.UInt64:
                    value = Convert.ToUInt64(value);
                    break;
            }
            this.array.SetValue(value, this.index);
        }

        public override void SetFieldValue(FieldInfo field, object value)
        {
            // For a struct element, GetValue returns a boxed copy, and the field is set on that
            // copy.
            object element = this.GetRaw();
            field.SetValue(element, value);
            // A changed struct copy must be written back or the change is lost. A reference-type
            // element was already changed in place.
            if (element is ValueType)
                this.SetRaw(element);
        }

        public override BindingEmitter.StackValue Copy() => (BindingEmitter.StackValue) new BindingEmitter.ArrayElementAccessor(this.array, this.index);

        public override object GetRaw() => this.array.GetValue(this.index);
    }

    private sealed partial class MethodBaseAccessor : BindingEmitter.AccessorBase
    {
        private MethodBase method;

        public override void SetRaw(object value) => this.method = (MethodBase) value;

        public override object GetRaw() => (object) this.method;

        public override BindingEmitter.StackValue Copy() => (BindingEmitter.StackValue) new BindingEmitter.MethodBaseAccessor(this.method);

        /// <summary>
        /// Gives the native entry address of the held method, taken from its runtime method handle.
        /// </summary>
        public override IntPtr ToIntPtr() => this.method.MethodHandle.GetFunctionPointer();

        public override bool ToBoolean() => this.method != (MethodBase) null;
    }

    private sealed partial class BoxedIntPtr : BindingEmitter.AccessorBase
    {
        /// <summary>
        /// Pointer is the real value. Inner is its integer mirror, which serves the numeric
        /// conversions, and SetRaw rebuilds it so the two stay in step.
        /// </summary>
        private BindingEmitter.StackValue inner;
        private IntPtr pointer;

        public override ushort ToUInt16() => this.inner.ToUInt16();

        public override IntPtr ToIntPtr() => this.pointer;

        public override object GetRaw() => (object) this.pointer;

        public override TypeCode GetTypeCode() => this.inner.GetTypeCode();

        public override unsafe void* ToPointer2() => this.pointer.ToPointer();

        public override BindingEmitter.StackValue Copy() => (BindingEmitter.StackValue) new BindingEmitter.BoxedIntPtr(this.pointer);

        public override ulong ToUInt64() => this.inner.ToUInt64();

        public override object ConvertTo(Type type, bool flag) => this.inner.ConvertTo(type, flag);

        public override int ToInt32() => this.inner.ToInt32();

        public override float ToSingle() => this.inner.ToSingle();

        public override sbyte ToSByte() => this.inner.ToSByte();

        private static BindingEmitter.StackValue WrapIntPtr(IntPtr ptr)
        {
            // The mirror width follows the process pointer size. On a 64-bit process, IntPtr
            // 0x1000 becomes LongValue(4096). On a 32-bit process it becomes IntValue(4096).
            if (IntPtr.Size == 4)
                return (BindingEmitter.StackValue) new BindingEmitter.IntValue(ptr.ToInt32());
            return (BindingEmitter.StackValue) new BindingEmitter.LongValue(ptr.ToInt64());
        }

        public override UIntPtr ToUIntPtr() => this.inner.ToUIntPtr();

        public override void SetRaw(object value)
        {
            this.pointer = (IntPtr) value;
            this.inner = BindingEmitter.BoxedIntPtr.WrapIntPtr(this.pointer);
        }

        public override byte ToByte() => this.inner.ToByte();

        /// <summary>
        /// True for any non-zero address, judged from the pointer itself and not from the mirror.
        /// </summary>
        public override bool ToBoolean() => this.pointer != IntPtr.Zero;

        public override uint ToUInt32() => this.inner.ToUInt32();

        public override long ToInt642() => this.inner.ToInt642();

        public override short ToInt16() => this.inner.ToInt16();

        public override double ToDouble() => this.inner.ToDouble();

        public override Type GetValueType() => typeof (IntPtr);
    }

    private sealed class BoxedUIntPtr : BindingEmitter.AccessorBase
    {
        private BindingEmitter.StackValue inner;
        private UIntPtr pointerValue;

        public BoxedUIntPtr(UIntPtr value)
        {
            this.pointerValue = value;
            // The mirror is built here, so conversions work right after construction, before any
            // SetRaw.
            this.inner = BindingEmitter.BoxedUIntPtr.WrapUIntPtr(this.pointerValue);
        }

        public override uint ToUInt32() => this.inner.ToUInt32();

        public override double ToDouble() => this.inner.ToDouble();

        public override ulong ToUInt64() => this.inner.ToUInt64();

        public override TypeCode GetTypeCode() => this.inner.GetTypeCode();

        public override unsafe void* ToPointer2() => this.pointerValue.ToPointer();

        private static BindingEmitter.StackValue WrapUIntPtr(UIntPtr ptr)
        {
            // The unsigned value is cast to the signed type of the same width. In an unchecked
            // context, UIntPtr 0xFFFFFFFF on a 32-bit process becomes IntValue(-1).
            if (IntPtr.Size != 4)
                return (BindingEmitter.StackValue) new BindingEmitter.LongValue((long) ptr.ToUInt64());
            return (BindingEmitter.StackValue) new BindingEmitter.IntValue((int) ptr.ToUInt32());
        }

        public override short ToInt16() => this.inner.ToInt16();

        public override UIntPtr ToUIntPtr() => this.pointerValue;

        public override long ToInt642() => this.inner.ToInt642();

        public override object ConvertTo(Type type, bool flag) => this.inner.ConvertTo(type, flag);

        public override Type GetValueType() => typeof (UIntPtr);

        public override int ToInt32() => this.inner.ToInt32();

        public override object GetRaw() => (object) this.pointerValue;

        public override void SetRaw(object value)
        {
            this.pointerValue = (UIntPtr) value;
            this.inner = BindingEmitter.BoxedUIntPtr.WrapUIntPtr(this.pointerValue);
        }

        public override BindingEmitter.StackValue Copy() => (BindingEmitter.StackValue) new BindingEmitter.BoxedUIntPtr(this.pointerValue);

        public override bool ToBoolean() => this.pointerValue != UIntPtr.Zero;

        public override sbyte ToSByte() => this.inner.ToSByte();

        public override byte ToByte() => this.inner.ToByte();

        public override float ToSingle() => this.inner.ToSingle();

        /// <summary>
        /// Goes through the signed mirror, so high addresses come out as negative IntPtr values.
        /// </summary>
        public override IntPtr ToIntPtr() => this.inner.ToIntPtr();

        public override ushort ToUInt16() => this.inner.ToUInt16();
    }

    private sealed partial class BoxedEnum : BindingEmitter.AccessorBase
    {
        private BindingEmitter.StackValue inner;
        private Enum enumValue;

        public override short ToInt16() => this.inner.ToInt16();

        public override ushort ToUInt16() => this.inner.ToUInt16();

        public override void SetRaw(object value)
        {
            // Null is rejected here before the cast. A value that is not an Enum fails at the cast
            // with InvalidCastException.
            if (value == null)
                throw new ArgumentException();
            this.enumValue = (Enum) value;
            this.inner = BindingEmitter.BoxedEnum.WrapEnum(this.enumValue);
        }

        public override TypeCode GetTypeCode() => this.inner.GetTypeCode();

        public override BindingEmitter.StackValue Copy() => (BindingEmitter.StackValue) new BindingEmitter.BoxedEnum(this.enumValue);

        public override Type GetValueType() => this.enumValue.GetType();

        public override int ToInt32() => this.inner.ToInt32();

        public override ulong ToUInt64() => this.inner.ToUInt64();

        public override object GetRaw() => (object) this.enumValue;

        public override sbyte ToSByte() => this.inner.ToSByte();

        public override double ToDouble() => this.inner.ToDouble();

        public override uint ToUInt32() => this.inner.ToUInt32();

        public override object ConvertTo(Type type, bool flag) => this.inner.ConvertTo(type, flag);

        private static BindingEmitter.StackValue WrapEnum(Enum value)
        {
            // Picks the mirror from the enum's underlying type. Byte, UInt16 and UInt32 enums go
            // through ToUInt32 and then to int, so a uint enum value 0xFFFFFFFF becomes
            // IntValue(-1), while a byte value 200 stays 200. UInt64 is cast to long in the same
            // way.
            switch (value.GetTypeCode())
            {
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                    return (BindingEmitter.StackValue) new BindingEmitter.IntValue((int) Convert.ToUInt32((object) value));
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                    return (BindingEmitter.StackValue) new BindingEmitter.IntValue(Convert.ToInt32((object) value));
                case TypeCode.UInt64:
                    return (BindingEmitter.StackValue) new BindingEmitter.LongValue((long) Convert.ToUInt64((object) value));
                case TypeCode.Int64:
                    return (BindingEmitter.StackValue) new BindingEmitter.LongValue(Convert.ToInt64((object) value));
            }
            // An underlying type code outside the eight integral cases leaves the switch and
            // throws.
            throw new InvalidOperationException();
        }

        public override UIntPtr ToUIntPtr()
        {
            // On a 32-bit process only the low 32-bit unsigned view is used. Otherwise the full
            // 64-bit value is used.
            ulong value = IntPtr.Size == 4 ? (ulong) this.ToUInt32() : this.ToUInt64();
            return new UIntPtr(value);
        }

        public override IntPtr ToIntPtr()
        {
            // The signed counterpart of ToUIntPtr, with the width again chosen by IntPtr.Size.
            long value = IntPtr.Size == 4 ? (long) this.ToInt32() : this.ToInt642();
            return new IntPtr(value);
        }

        public override byte ToByte() => this.inner.ToByte();

        public override BindingEmitter.StackValue ToNumeric() => this.inner.ToNumeric();

        public override float ToSingle() => this.inner.ToSingle();

        public override long ToInt642() => this.inner.ToInt642();
    }

    /// <summary>
    /// 从指针类型转成具体的数值类型
    /// </summary>
    private sealed partial class PointerAccessor : BindingEmitter.ElementAccessorBase
    {
        /// <summary>
        /// Address is the unmanaged location read by the conversions. DeclaredType records the
        /// pointer's declared element type.
        /// </summary>
        private Type declaredType;
        private IntPtr address;

        /// <summary>
        /// Always reads four bytes at the address through Marshal.ReadInt32, whatever declaredType
        /// says.
        /// </summary>
        public override int ToInt32() => Marshal.ReadInt32(this.address);
    }
}
