/*
 * Holds values for a stack-based evaluator, each deriving from ArithmeticValue and exposing its
 * content through GetValue, SetValue, SetField, Clone and numeric conversions. Some types hold a
 * value directly (a reflected object, an array, a method, a pointer), while the accessor types
 * stand for a location (a field of an owner value, an array element, or a pair of values kept in
 * step) and send writes back to it. Pointer holders keep the raw pointer next to an integer value
 * built from it and take their numeric conversions from that integer. Most Clone methods return a
 * new holder over the same object or location, while HandleValue copies the held object's fields.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

public partial class ConvertibleValues
{
    private sealed partial class HandleValue : ArithmeticValue
    {
        /// <summary>
        /// Makes a shallow copy of the held object by reflection: a new instance of the same
        /// runtime type is created with its parameterless constructor, and every instance field is
        /// assigned from the original, so reference-typed fields end up shared by both copies. A
        /// null instance gives a HandleValue holding null.
        /// </summary>
        public override StackValue Clone()
        {
            object copy = null;
            if (instance != null)
            {
                Type type = instance.GetType();
                // Public and non-public instance fields of the runtime type itself, plus
                // non-private fields inherited from base types; private fields of base types are
                // not returned here and are handled by the loop below.
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                copy = Activator.CreateInstance(type);
                for (int i = 0; i < fields.Length; i++)
                {
                    FieldInfo field = fields[i];
                    field.SetValue(copy, field.GetValue(instance));
                }
                // Walks up the base types to copy the private fields they declare. DeclaredOnly
                // and the IsPrivate filter leave out protected and internal base fields, which the
                // first loop has already copied.
                for (Type baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                {
                    foreach (FieldInfo field in baseType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPrivate) field.SetValue(copy, field.GetValue(instance));
                    }
                }
            }
            return new HandleValue(copy);
        }
    }
    private sealed class ArrayAccessor : ArithmeticValue
    {
        /// <summary>
        /// The array is held by reference, so Clone and GetValue hand out the same array, and
        /// element changes made through one holder show through the others.
        /// </summary>
        private Array array;
        public override StackValue Clone()
        {
            return new ArrayAccessor(array);
        }
        public override void SetValue(object value)
        {
            // A value that is not an Array makes the cast throw InvalidCastException. Null is
            // accepted and makes ToBoolean return false.
            array = (Array)value;
        }
        public override object GetValue()
        {
            return array;
        }
        public override Type GetSystemType()
        {
            return typeof(Array);
        }
        public override bool ToBoolean()
        {
            return array != null;
        }
        public ArrayAccessor(Array value)
        {
            array = value;
        }
    }
    /// <summary>
    /// Base for the accessor types that stand for a location. IsNull reports true for each of them
    /// unless a subclass overrides it.
    /// </summary>
    private abstract class MemberAccessorBase : ArithmeticValue
    {
        protected MemberAccessorBase()
        {
        }
        public override bool IsNull()
        {
            return true;
        }
    }
    private sealed partial class ValueWrapper : MemberAccessorBase
    {
        /// <summary>
        /// Calls are forwarded to this inner value. ToBoolean only checks that the inner value is
        /// present and does not read what it holds.
        /// </summary>
        private StackValue inner;
        public override StackValue Clone()
        {
            return new ValueWrapper(inner);
        }
        public override object GetValue()
        {
            return inner.GetValue();
        }
        public override Type GetSystemType()
        {
            return inner.GetSystemType();
        }
        public override void SetValue(object value)
        {
            inner.SetValue(value);
        }
        public override bool ToBoolean()
        {
            return inner != null;
        }
        public override void SetField(FieldInfo field, object value)
        {
            inner.SetField(field, value);
        }
    }
    /// <summary>
    /// Forwards reads and writes to the inner value with a full memory barrier on the side away
    /// from the caller: after the inner read, so later memory accesses are not moved ahead of it,
    /// and before the inner write, so earlier accesses are not moved after it.
    /// </summary>
    private sealed class ValueWrapper2 : ArithmeticValue
    {
        private StackValue inner;
        public override sbyte ToSByte()
        {
            sbyte value = inner.ToSByte();
            Thread.MemoryBarrier();
            return value;
        }
        public override int ToInt322()
        {
            int value = inner.ToInt322();
            Thread.MemoryBarrier();
            return value;
        }
        public override StackValue Clone()
        {
            // This wrapper cannot be cloned; any call to Clone throws.
            throw new InvalidOperationException();
        }
        public override bool IsNull()
        {
            return inner.IsNull();
        }
        public override byte ToByte()
        {
            byte value = inner.ToByte();
            Thread.MemoryBarrier();
            return value;
        }
        public override TypeCode GetTypeCode()
        {
            // Type queries carry no barrier, because they describe the inner value and do not read
            // or write what it holds.
            return inner.GetTypeCode();
        }
        public override ushort ToUInt16()
        {
            ushort value = inner.ToUInt16();
            Thread.MemoryBarrier();
            return value;
        }
        public override float ToSingle()
        {
            float value = inner.ToSingle();
            Thread.MemoryBarrier();
            return value;
        }
        public override double ToDouble()
        {
            double value = inner.ToDouble();
            Thread.MemoryBarrier();
            return value;
        }
        public override long ToInt642()
        {
            long value = inner.ToInt642();
            Thread.MemoryBarrier();
            return value;
        }
        public override void SetValue(object value)
        {
            Thread.MemoryBarrier();
            inner.SetValue(value);
        }
        public override object GetValue()
        {
            object value = inner.GetValue();
            Thread.MemoryBarrier();
            return value;
        }
        public override void SetField(FieldInfo field, object value)
        {
            Thread.MemoryBarrier();
            inner.SetField(field, value);
        }
        public override ulong ToUInt64()
        {
            ulong value = inner.ToUInt64();
            Thread.MemoryBarrier();
            return value;
        }
        public override short ToInt16()
        {
            short value = inner.ToInt16();
            Thread.MemoryBarrier();
            return value;
        }
        public override uint ToUInt32()
        {
            uint value = inner.ToUInt32();
            Thread.MemoryBarrier();
            return value;
        }
        public override Type GetSystemType()
        {
            return inner.GetSystemType();
        }
        public override bool ToBoolean()
        {
            bool value = inner.ToBoolean();
            Thread.MemoryBarrier();
            return value;
        }
        /// <summary>
        /// Returns the wrapper itself, so arithmetic done through the result still goes through the
        /// barriered conversions.
        /// </summary>
        public override ArithmeticValue AsArithmetic()
        {
            return this;
        }
        public ValueWrapper2(StackValue value)
        {
            inner = value;
        }
    }
    /// <summary>
    /// Pairs two values: reads come from second, and each write goes to second and then copies on
    /// to first.
    /// </summary>
    private sealed class CastValue : MemberAccessorBase
    {
        private StackValue first;
        private StackValue second;
        public override StackValue Clone()
        {
            // Passes the parts back in the constructor's (second, first) order, so the clone pairs
            // the same two values in the same roles.
            return new CastValue(second, first);
        }
        public override object GetValue()
        {
            return second.GetValue();
        }
        public override void SetValue(object value)
        {
            // Writes second first and then gives first whatever second now reports, so if second
            // converts the value on store, first gets the converted value. Swapping the two lines
            // would leave first with the unconverted input.
            second.SetValue(value);
            first.SetValue(second.GetValue());
        }
        public override Type GetSystemType()
        {
            return second.GetSystemType();
        }
        public override bool ToBoolean()
        {
            return second != null;
        }
        public CastValue(StackValue secondValue, StackValue firstValue)
        {
            second = secondValue;
            first = firstValue;
        }
    }
    private sealed partial class FieldAccessor : MemberAccessorBase
    {
        /// <summary>
        /// The value that holds the field. Reads reach into it here, and writes are left to its own
        /// SetField.
        /// </summary>
        private StackValue owner;
        private FieldInfo field;
        public override Type GetSystemType()
        {
            return field.FieldType;
        }
        public override StackValue Clone()
        {
            return new FieldAccessor(field, owner);
        }
        public override object GetValue()
        {
            object structure;
            // When the owner holds a pointer and the field belongs to a struct, the struct is
            // marshalled out of the pointed-to memory, and the field is read from that copy.
            if (owner.GetSystemType().IsPointer && field.DeclaringType.IsValueType)
            {
                structure = Marshal.PtrToStructure(owner.ToIntPtr(), field.DeclaringType);
            }
            else
            {
                structure = owner.GetValue();
            }

            return field.GetValue(structure);
        }
        public override void SetValue(object value)
        {
            // The owner decides how the write lands, which matters when the owner is a boxed
            // struct or an array element that must be stored back after the change.
            owner.SetField(field, value);
        }
    }
    private sealed class ArrayElementAccessor : MemberAccessorBase
    {
        private int index;
        private Array array;
        public override Type GetSystemType()
        {
            return array.GetType().GetElementType();
        }
        public override StackValue Clone()
        {
            return new ArrayElementAccessor(array, index);
        }
        public override void SetValue(object value)
        {
            // Converts numeric input to the element type of the array, because Array.SetValue
            // widens primitives but does not narrow them. For example, an int 65 stored into a
            // char array becomes 'A', and an int 300 stored into a byte array makes Convert.ToByte
            // throw OverflowException. For any other element type the value is passed through
            // unchanged.
            switch (Type.GetTypeCode(array.GetType().GetElementType()))
            {
                case TypeCode.Char: value = Convert.ToChar(value); break;
                case TypeCode.Byte: value = Convert.ToByte(value); break;
                case TypeCode.SByte: value = Convert.ToSByte(value); break;
                case TypeCode.UInt16: value = Convert.ToUInt16(value); break;
                case TypeCode.Int16: value = Convert.ToInt16(value); break;
                case TypeCode.UInt32: value = Convert.ToUInt32(value); break;
                case TypeCode.Int32: value = Convert.ToInt32(value); break;
                case TypeCode.UInt64: value = Convert.ToUInt64(value); break;
                case TypeCode.Int64: value = Convert.ToInt64(value); break;
            }
            array.SetValue(value, index);
        }
        public override object GetValue()
        {
            return array.GetValue(index);
        }
        public override void SetField(FieldInfo field, object value)
        {
            // For a struct element, GetValue returns a boxed copy, so the field is set on that box
            // and the box is then written back into the array; otherwise the change would be lost.
            // For a reference-type element, the field is set on the shared object and no
            // write-back is done.
            object target = GetValue();
            field.SetValue(target, value);
            if (target is System.ValueType) SetValue(target);
        }
        public ArrayElementAccessor(Array source, int position)
        {
            array = source;
            index = position;
        }
    }
    private sealed partial class MethodAccessor : ArithmeticValue
    {
        private MethodBase method;
        public override IntPtr ToIntPtr()
        {
            // Gives the native entry point of the held method through its RuntimeMethodHandle.
            return method.MethodHandle.GetFunctionPointer();
        }
        public override void SetValue(object value)
        {
            method = (MethodBase)value;
        }
        public override object GetValue()
        {
            return method;
        }
        public override StackValue Clone()
        {
            return new MethodAccessor(method);
        }
        public override bool ToBoolean()
        {
            return method != null;
        }
    }
    private sealed partial class IntPtrValue : ArithmeticValue
    {
        private StackValue inner;
        /// <summary>
        /// The raw pointer, kept in step with inner by SetValue. Pointer queries return it, and the
        /// numeric conversions go through inner.
        /// </summary>
        private IntPtr pointer;
        public override object ConvertTo(Type type, bool flag)
        {
            return inner.ConvertTo(type, flag);
        }
        public override uint ToUInt32()
        {
            return inner.ToUInt32();
        }
        public override double ToDouble()
        {
            return inner.ToDouble();
        }
        public override IntPtr ToIntPtr()
        {
            return pointer;
        }
        public override UIntPtr GetUnsignedPointer()
        {
            return inner.GetUnsignedPointer();
        }
        public unsafe override void* ToPointer2()
        {
            return pointer.ToPointer();
        }
        public override void SetValue(object value)
        {
            pointer = (IntPtr)value;
            // Rebuilds the integer view every time the pointer changes, so the numeric conversions
            // always reflect the current pointer.
            inner = FromIntPtr(pointer);
        }
        public override short ToInt16()
        {
            return inner.ToInt16();
        }
        public override int ToInt322()
        {
            return inner.ToInt322();
        }

        private static StackValue FromIntPtr(IntPtr value)
        {
            // Picks the integer width from the process's pointer size, so the value fits without
            // loss: 4 bytes gives Int32Value, otherwise Int64Value.
            if (IntPtr.Size == 4) return new Int32Value(value.ToInt32());
            return new Int64Value(value.ToInt64());
        }
        public override bool ToBoolean()
        {
            return pointer != IntPtr.Zero;
        }
        public override byte ToByte()
        {
            return inner.ToByte();
        }
        public override object GetValue()
        {
            return pointer;
        }
        public override ushort ToUInt16()
        {
            return inner.ToUInt16();
        }
        public override float ToSingle()
        {
            return inner.ToSingle();
        }
        public override StackValue Clone()
        {
            // The clone is rebuilt from the pointer alone, and its integer view comes from that
            // pointer.
            return new IntPtrValue(pointer);
        }
        public override long ToInt642()
        {
            return inner.ToInt642();
        }
        public override ulong ToUInt64()
        {
            return inner.ToUInt64();
        }
        public override sbyte ToSByte()
        {
            return inner.ToSByte();
        }
        public override TypeCode GetTypeCode()
        {
            return inner.GetTypeCode();
        }
    }
    private sealed class UIntPtrValue : ArithmeticValue
    {
        private StackValue inner;
        private UIntPtr pointer;
        public override object GetValue()
        {
            return pointer;
        }
        public unsafe override void* ToPointer2()
        {
            return pointer.ToPointer();
        }
        public override ushort ToUInt16()
        {
            return inner.ToUInt16();
        }
        public override ulong ToUInt64()
        {
            return inner.ToUInt64();
        }
        public override Type GetSystemType()
        {
            // Reports UIntPtr directly, while the numeric conversions use the signed integer view
            // held in inner.
            return typeof(UIntPtr);
        }
        public override uint ToUInt32()
        {
            return inner.ToUInt32();
        }
        public override byte ToByte()
        {
            return inner.ToByte();
        }
        public override StackValue Clone()
        {
            return new UIntPtrValue(pointer);
        }
        public override bool ToBoolean()
        {
            return pointer != UIntPtr.Zero;
        }
        public override UIntPtr GetUnsignedPointer()
        {
            return pointer;
        }
        public override double ToDouble()
        {
            return inner.ToDouble();
        }
        public override TypeCode GetTypeCode()
        {
            return inner.GetTypeCode();
        }
        public override void SetValue(object value)
        {
            pointer = (UIntPtr)value;
            inner = FromUIntPtr(pointer);
        }
        public override short ToInt16()
        {
            return inner.ToInt16();
        }

        private static StackValue FromUIntPtr(UIntPtr value)
        {
            // Turns the unsigned pointer into a signed integer of the same width. In an unchecked
            // context the bits are kept and the sign changes: a 32-bit UIntPtr of 0xFFFFFFFF
            // becomes Int32Value(-1), so signed conversions taken through inner see -1.
            if (IntPtr.Size == 4) return new Int32Value((int)value.ToUInt32());
            return new Int64Value((long)value.ToUInt64());
        }
        public override IntPtr ToIntPtr()
        {
            // Converts through the integer view, so the signed pointer carries the same bits as
            // the unsigned one.
            return inner.ToIntPtr();
        }
        public override float ToSingle()
        {
            return inner.ToSingle();
        }
        public override int ToInt322()
        {
            return inner.ToInt322();
        }
        public override long ToInt642()
        {
            return inner.ToInt642();
        }
        public override sbyte ToSByte()
        {
            return inner.ToSByte();
        }
        public override object ConvertTo(Type type, bool flag)
        {
            return inner.ConvertTo(type, flag);
        }
        public UIntPtrValue(UIntPtr value)
        {
            pointer = value;
            // Builds inner at construction as well as in SetValue, so the conversions work before
            // any SetValue call.
            inner = FromUIntPtr(pointer);
        }
    }
    private sealed partial class EnumAccessor : ArithmeticValue
    {
        private StackValue inner;
        private Enum enumValue;
        public override double ToDouble()
        {
            return inner.ToDouble();
        }
        public override StackValue Clone()
        {
            return new EnumAccessor(enumValue);
        }
    }
}
