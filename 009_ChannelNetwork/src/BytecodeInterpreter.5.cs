/*
 * Implements several of the interpreter's runtime value wrappers. BoxedPointer holds a boxed
 * pointer and does pointer-width compare and subtract. FieldCopier and ArgumentArrayValue hold a
 * boxed struct or an array. The AccessorBase subclasses report IsDeferred as true and send reads
 * and writes to a wrapped value, a field, or an array slot. AddressValue forwards every access to
 * an inner value and puts a full memory barrier after each read and before each write.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class BytecodeInterpreter
{
    private sealed partial class BoxedPointer : ElementKey
    {
        /// <summary>
        /// Uses the pointer operand's width: 32 bits when IntPtr.Size is 4, otherwise 64. The
        /// result is 8 for equal, 2 when left is below right, and 32 otherwise. For example,
        /// comparing 3 with 5 gives 2, and 5 with 3 gives 32. The isUnsigned flag decides whether
        /// values such as -1 count as large unsigned numbers or as negative.
        /// </summary>
        public static RuntimeValue CompareValues(RuntimeValue left, RuntimeValue right, bool isUnsigned)
        {
            // Only one operand has to be a BoxedPointer, since the other may be a plain integer
            // value. If neither is a BoxedPointer, the cast throws.
            BoxedPointer pointer = left is BoxedPointer ? (BoxedPointer)left : (BoxedPointer)right;
            int result;
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                if (isUnsigned)
                {
                    uint first = left.AsUInt32();
                    uint second = right.AsUInt32();
                    result = first == second ? 8 : (first <= second ? 2 : 32);
                }
                else
                {
                    int first = left.AsInt32();
                    int second = right.AsInt32();
                    result = first == second ? 8 : (first <= second ? 2 : 32);
                }
            }
            else if (isUnsigned)
            {
                ulong first = left.AsUInt64();
                ulong second = right.AsUInt64();
                result = first == second ? 8 : (first <= second ? 2 : 32);
            }
            else
            {
                long first = left.AsInt64();
                long second = right.AsInt64();
                result = first == second ? 8 : (first <= second ? 2 : 32);
            }
            return new IntValue(result);
        }

        public override bool AsBoolean()
        {
            // A null boxed pointer counts as false, and any stored box counts as true, whatever
            // address it holds.
            return rawValue != null;
        }

        public override unsafe void* AsPointer()
        {
            // Unboxes the raw box to recover the address. This relies on rawValue being a box made
            // by Pointer.Box.
            return Pointer.Unbox(rawValue);
        }

        public override object GetValue()
        {
            return rawValue;
        }

        public override TypeCode GetTypeCode()
        {
            // Reports the native pointer width, so CompareValues and SubtractValues pick 32-bit or
            // 64-bit arithmetic from the running process.
            if (IntPtr.Size != 4)
            {
                return TypeCode.UInt64;
            }
            return TypeCode.UInt32;
        }

        /// <summary>
        /// When checkOverflow is set, the subtraction runs checked and throws OverflowException.
        /// When it is not set, it wraps around. An unsigned result is then reinterpreted as signed
        /// before it goes into an IntPtr. For example, unsigned 32-bit 3 - 5 unchecked gives
        /// 0xFFFFFFFE, which becomes -2, while checked 3 - 5 throws.
        /// </summary>
        public static unsafe RuntimeValue SubtractValues(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool isUnsigned)
        {
            BoxedPointer pointer = left is BoxedPointer ? (BoxedPointer)left : (BoxedPointer)right;
            IntPtr difference;
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                int result;
                if (isUnsigned)
                {
                    uint first = left.AsUInt32();
                    uint second = right.AsUInt32();
                    result = unchecked((int)(checkOverflow ? checked(first - second) : unchecked(first - second)));
                }
                else
                {
                    int first = left.AsInt32();
                    int second = right.AsInt32();
                    result = checkOverflow ? checked(first - second) : unchecked(first - second);
                }
                difference = new IntPtr(result);
            }
            else
            {
                long result;
                if (isUnsigned)
                {
                    ulong first = left.AsUInt64();
                    ulong second = right.AsUInt64();
                    result = unchecked((long)(checkOverflow ? checked(first - second) : unchecked(first - second)));
                }
                else
                {
                    long first = left.AsInt64();
                    long second = right.AsInt64();
                    result = checkOverflow ? checked(first - second) : unchecked(first - second);
                }
                difference = new IntPtr(result);
            }
            // Reboxes the difference as a pointer of the pointer operand's CLR type, so the result
            // stays typed as a pointer and not as an integer.
            object boxed = Pointer.Box(difference.ToPointer(), pointer.GetClrType());
            return new BoxedPointer(boxed, pointer.GetClrType());
        }

        public override ushort AsUInt16()
        {
            // The numeric conversions use the value built from the box in the constructor, not
            // rawValue itself.
            return inner.AsUInt16();
        }

        public override object ConvertTo(Type targetType, bool flag)
        {
            return inner.ConvertTo(targetType, flag);
        }

        public override ulong AsUInt64()
        {
            return inner.AsUInt64();
        }

        public override int AsInt32()
        {
            return inner.AsInt32();
        }

        public BoxedPointer(object value, Type type)
        {
            rawValue = value;
            valueType = type;
            // Stores both forms: the raw box for GetValue and AsPointer, and a converted inner
            // value for the integer views.
            inner = ConvertFromObject(value);
        }
    }

    private sealed partial class FieldCopier : ElementKey
    {
        private object value;

        /// <summary>
        /// Makes a member-by-member copy into a new instance of the same runtime type, so the clone
        /// does not share the original box. Reference-typed fields are copied as references, so
        /// their objects stay shared. A null value clones to a FieldCopier holding null.
        /// </summary>
        public override RuntimeValue Clone()
        {
            object copy = null;
            if (value != null)
            {
                Type type = value.GetType();
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // Activator.CreateInstance with no arguments works for any struct, because value
                // types always have a default instance.
                copy = Activator.CreateInstance(type);
                for (int i = 0; i < fields.Length; i++)
                {
                    FieldInfo field = fields[i];
                    field.SetValue(copy, field.GetValue(value));
                }
            }
            return new FieldCopier(copy);
        }

        public override Type GetClrType()
        {
            return typeof(ValueType);
        }

        public override object GetValue()
        {
            return value;
        }

        public override void SetValue(object newValue)
        {
            // Only null or a value type is accepted. Any other object raises ArgumentException,
            // and the stored value stays unchanged.
            if (newValue != null && !(newValue is ValueType))
            {
                throw new ArgumentException();
            }
            value = newValue;
        }
    }

    private sealed partial class ArgumentArrayValue : ElementKey
    {
        private Array elements;

        public override bool AsBoolean()
        {
            return elements != null;
        }

        public override void SetValue(object value)
        {
            // Accepts null. A non-array value fails the cast with InvalidCastException.
            elements = (Array)value;
        }

        public override RuntimeValue Clone()
        {
            // The clone wraps the same array instance, so element changes made through either
            // wrapper show in both.
            return new ArgumentArrayValue(elements);
        }

        public override object GetValue()
        {
            return elements;
        }
    }

    private abstract class AccessorBase : ElementKey
    {
        protected AccessorBase()
        {
        }

        /// <summary>
        /// Every accessor subclass reports true here, marking it as a view onto storage held
        /// somewhere else.
        /// </summary>
        public override bool IsDeferred()
        {
            return true;
        }
    }

    private sealed class WrappedAccessor : AccessorBase
    {
        private RuntimeValue inner;

        public override RuntimeValue Clone()
        {
            return new WrappedAccessor(inner);
        }

        public override Type GetClrType()
        {
            return inner.GetClrType();
        }

        public override void SetField(FieldInfo field, object value)
        {
            inner.SetField(field, value);
        }

        /// <summary>
        /// Tests only whether a wrapped value exists. The other members dereference inner directly.
        /// </summary>
        public override bool AsBoolean()
        {
            return inner != null;
        }

        public override object GetValue()
        {
            return inner.GetValue();
        }

        public override void SetValue(object value)
        {
            inner.SetValue(value);
        }

        public WrappedAccessor(RuntimeValue value)
        {
            inner = value;
        }
    }

    /// <summary>
    /// Forwards all access to inner. Each read is followed by a full fence and each write is
    /// preceded by one. Later memory operations therefore cannot move ahead of a read, and earlier
    /// ones cannot move past a write.
    /// </summary>
    private sealed class AddressValue : ElementKey
    {
        private RuntimeValue inner;

        public override bool IsDeferred()
        {
            return inner.IsDeferred();
        }

        public override bool AsBoolean()
        {
            bool result = inner.AsBoolean();
            Thread.MemoryBarrier();
            return result;
        }

        public override ushort AsUInt16()
        {
            ushort result = inner.AsUInt16();
            Thread.MemoryBarrier();
            return result;
        }

        public override byte AsByte()
        {
            byte result = inner.AsByte();
            Thread.MemoryBarrier();
            return result;
        }

        public override sbyte AsSByte()
        {
            sbyte result = inner.AsSByte();
            Thread.MemoryBarrier();
            return result;
        }

        public override void SetValue(object value)
        {
            // The fence comes before the store, so all earlier memory operations finish before the
            // new value is written.
            Thread.MemoryBarrier();
            inner.SetValue(value);
        }

        public override double AsDouble()
        {
            double result = inner.AsDouble();
            Thread.MemoryBarrier();
            return result;
        }

        public override ulong AsUInt64()
        {
            ulong result = inner.AsUInt64();
            Thread.MemoryBarrier();
            return result;
        }

        public override TypeCode GetTypeCode()
        {
            return inner.GetTypeCode();
        }

        public override long AsInt64()
        {
            long result = inner.AsInt64();
            Thread.MemoryBarrier();
            return result;
        }

        public override void SetField(FieldInfo field, object value)
        {
            Thread.MemoryBarrier();
            inner.SetField(field, value);
        }

        public override RuntimeValue Clone()
        {
            // This wrapper cannot be cloned. Any attempt throws InvalidOperationException.
            throw new InvalidOperationException();
        }

        public override int AsInt32()
        {
            int result = inner.AsInt32();
            Thread.MemoryBarrier();
            return result;
        }

        public override ElementKey AsEmpty()
        {
            // Returns itself, so the barrier behaviour stays in place for callers that ask for
            // this view.
            return this;
        }

        public override object GetValue()
        {
            object result = inner.GetValue();
            Thread.MemoryBarrier();
            return result;
        }

        public override float AsSingle()
        {
            float result = inner.AsSingle();
            Thread.MemoryBarrier();
            return result;
        }

        public override Type GetClrType()
        {
            return inner.GetClrType();
        }

        public override short AsInt16()
        {
            short result = inner.AsInt16();
            Thread.MemoryBarrier();
            return result;
        }

        public override uint AsUInt32()
        {
            uint result = inner.AsUInt32();
            Thread.MemoryBarrier();
            return result;
        }
    }

    private sealed class DeferredValue : AccessorBase
    {
        /// <summary>
        /// Holds two targets that SetValue keeps in step.
        /// </summary>
        private RuntimeValue secondary;
        private RuntimeValue primary;

        public override Type GetClrType()
        {
            return primary.GetClrType();
        }

        public override bool AsBoolean()
        {
            return primary != null;
        }

        public override object GetValue()
        {
            return primary.GetValue();
        }

        /// <summary>
        /// Stores into primary first, then copies primary's stored value into secondary. Secondary
        /// therefore receives whatever primary kept after its own handling, not the raw argument.
        /// Reversing the order would give secondary the old value.
        /// </summary>
        public override void SetValue(object value)
        {
            primary.SetValue(value);
            secondary.SetValue(primary.GetValue());
        }

        public override RuntimeValue Clone()
        {
            // The clone refers to the same primary and secondary objects, not copies of them.
            return new DeferredValue(primary, secondary);
        }

        public DeferredValue(RuntimeValue primaryValue, RuntimeValue secondaryValue)
        {
            primary = primaryValue;
            secondary = secondaryValue;
        }
    }

    private sealed class FieldAccessor : AccessorBase
    {
        private RuntimeValue owner;
        private FieldInfo fieldInfo;

        public override RuntimeValue Clone()
        {
            return new FieldAccessor(fieldInfo, owner);
        }

        public override object GetValue()
        {
            object target;
            // When the owner holds a pointer and the field belongs to a struct, the struct is
            // first copied out of unmanaged memory at that address. The field is then read from
            // that copy. Otherwise it is read from the owner's managed value.
            if (owner.GetClrType().IsPointer && fieldInfo.DeclaringType.IsValueType)
            {
                target = Marshal.PtrToStructure(owner.ToIntPtr(), fieldInfo.DeclaringType);
            }
            else
            {
                target = owner.GetValue();
            }
            return fieldInfo.GetValue(target);
        }

        public override void SetValue(object value)
        {
            // Writes go through the owner, which decides how to update its own storage.
            owner.SetField(fieldInfo, value);
        }

        public override Type GetClrType()
        {
            return fieldInfo.FieldType;
        }

        public FieldAccessor(FieldInfo field, RuntimeValue ownerValue)
        {
            fieldInfo = field;
            owner = ownerValue;
        }
    }

    private sealed partial class ArrayElementAccessor : AccessorBase
    {
        private int index;
        private Array array;

        /// <summary>
        /// Reads the element and sets the field on it. A struct element comes back boxed, so
        /// changing the box alone would not change the array. That is why a value-type target is
        /// written back into the slot. A reference-type element is changed in place and needs no
        /// write-back.
        /// </summary>
        public override void SetField(FieldInfo field, object value)
        {
            object target = GetValue();
            field.SetValue(target, value);
            if (target is ValueType)
            {
                SetValue(target);
            }
        }
    }
}
