/*
 * Nested operand wrappers, each deriving from Numeric, hold one kind of value: a boxed pointer, a
 * boxed struct, an array, a method, a native address, or a location such as a field, an array
 * element, a forwarding reference or a barrier-guarded slot. Reads and writes go through GetValue
 * and SetValue, while Resolve produces a new wrapper over the same target or over a copy. Location
 * wrappers derive from Accessor, so IsReference reports true, and they forward to an underlying
 * StackValue, FieldInfo or Array. Pointer wrappers keep a second numeric wrapper in inner, and
 * integer conversions are delegated to it.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public unsafe partial class Accessors {
    private sealed partial class BranchFactory : Numeric {
        public override object GetValue() { return boxedValue; }
        public override sbyte AsSByte() { return inner.AsSByte(); }
        /// <summary>
        /// The boxed pointer and its numeric view in inner are replaced together, so later AsInt64
        /// or AsSByte calls reflect the new address.
        /// </summary>
        public override void SetValue(object value) { boxedValue = value; inner = FromPointerObject(value); }
        public override ushort AsUInt16() { return inner.AsUInt16(); }
        /// <summary>
        /// Adds an offset to a pointer: either operand may be the BranchFactory. The UInt32 type
        /// code selects 32-bit arithmetic, otherwise 64-bit is used. For example, unsigned 32-bit
        /// 0xFFFFFFF0 + 0x20 wraps to 0x10 when unchecked and throws OverflowException when
        /// checked.
        /// </summary>
        public static unsafe StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned) {
            // If left is not a BranchFactory, right is cast, which throws InvalidCastException
            // when neither operand is one.
            BranchFactory pointer = left is BranchFactory ? (BranchFactory)left : (BranchFactory)right;
            long sum;
            if (pointer.GetTypeCode() == TypeCode.UInt32) {
                if (isUnsigned) {
                    uint leftValue = left.AsUInt32();
                    uint rightValue = right.AsUInt32();
                    uint total = checkOverflow ? checked(leftValue + rightValue) : unchecked(leftValue + rightValue);
                    // The uint bits are reinterpreted as int before widening, so 0xFFFFFFFF
                    // becomes -1 in sum rather than 4294967295.
                    sum = unchecked((int)total);
                } else {
                    int leftValue = left.AsInt32();
                    int rightValue = right.AsInt32();
                    sum = checkOverflow ? checked(leftValue + rightValue) : unchecked(leftValue + rightValue);
                }
            } else if (isUnsigned) {
                ulong leftValue = left.AsUInt64();
                ulong rightValue = right.AsUInt64();
                ulong total = checkOverflow ? checked(leftValue + rightValue) : unchecked(leftValue + rightValue);
                // Reinterprets the ulong bits as long so a wrapped result keeps its bit pattern.
                sum = unchecked((long)total);
            } else {
                long leftValue = left.AsInt64();
                long rightValue = right.AsInt64();
                sum = checkOverflow ? checked(leftValue + rightValue) : unchecked(leftValue + rightValue);
            }
            // In a 32-bit process, new IntPtr(long) throws OverflowException when sum is outside
            // the int range.
            IntPtr address = new IntPtr(sum);
            // The result takes the pointer type of the pointer operand, whichever side it was on.
            return new BranchFactory(Pointer.Box(address.ToPointer(), pointer.GetRuntimeType()), pointer.GetRuntimeType());
        }
        public override System.Type GetRuntimeType() { return targetType; }
        /// <summary>
        /// Unboxes from boxedValue, not from inner, so the raw pointer comes from the stored box.
        /// </summary>
        public override unsafe void* AsPointer() { return Pointer.Unbox(boxedValue); }
        public override UIntPtr AsNativeUInt() { return inner.AsNativeUInt(); }
        public override long AsInt64() { return inner.AsInt64(); }
    }
    private sealed partial class LoadConstantOp : Numeric {
        private object boxedValue;
        public override void SetValue(object value) {
            // Only null or boxed value types are accepted, and reference objects throw
            // ArgumentException.
            if (value != null && !(value is ValueType)) throw new ArgumentException();
            boxedValue = value;
        }
        /// <summary>
        /// Builds a copy by creating a default instance of the boxed type and copying every public
        /// and non-public instance field into it. Nested reference fields are shared, not
        /// deep-copied.
        /// </summary>
        public override StackValue Resolve() {
            object copy;
            if (boxedValue == null) copy = null;
            else {
                Type type = boxedValue.GetType();
                FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                copy = Activator.CreateInstance(type);
                for (int i = 0; i < fields.Length; ++i) {
                    FieldInfo field = fields[i];
                    field.SetValue(copy, field.GetValue(boxedValue));
                }
            }
            // A null value stays null in the new wrapper.
            return new LoadConstantOp(copy);
        }
        public override object GetValue() { return boxedValue; }
    }
    private sealed partial class ArrayAccessor : Numeric {
        private Array array;
        public override bool HasValue() { return array != null; }
        /// <summary>
        /// The cast accepts null and throws InvalidCastException for non-array values.
        /// </summary>
        public override void SetValue(object value) { array = (Array)value; }
        public override object GetValue() { return array; }
        /// <summary>
        /// The new wrapper shares the same array instance, so element writes through either wrapper
        /// are visible to both.
        /// </summary>
        public override StackValue Resolve() { return new ArrayAccessor(array); }
    }
    private abstract class Accessor : Numeric {
        protected Accessor() {}
        /// <summary>
        /// Every location wrapper derived from here reports itself as a reference.
        /// </summary>
        public override bool IsReference() { return true; }
    }
    /// <summary>
    /// Forwards every operation to the wrapped value. Resolve wraps the same target again, so
    /// writes through the copy still reach the original.
    /// </summary>
    private sealed class ReferenceValue : Accessor {
        private StackValue accessor;
        public ReferenceValue(StackValue value) { accessor = value; }
        public override object GetValue() { return accessor.GetValue(); }
        /// <summary>
        /// Tests only whether a target is wrapped, not whether the target holds a value.
        /// </summary>
        public override bool HasValue() { return accessor != null; }
        public override void SetValue(object value) { accessor.SetValue(value); }
        public override StackValue Resolve() { return new ReferenceValue(accessor); }
        public override Type GetRuntimeType() { return accessor.GetRuntimeType(); }
        public override void SetFieldValue(FieldInfo field, object value) { accessor.SetFieldValue(field, value); }
    }
    /// <summary>
    /// Each read forwards to the wrapped value and then issues a full memory barrier, and each
    /// write issues a barrier first, keeping accesses through the slot ordered relative to
    /// surrounding memory operations.
    /// </summary>
    private sealed class SlotReference : Numeric {
        private StackValue accessor;
        public SlotReference(StackValue value) { accessor = value; }
        public override bool IsReference() { return accessor.IsReference(); }
        public override bool HasValue() { var result = accessor.HasValue(); Thread.MemoryBarrier(); return result; }
        /// <summary>
        /// Resolve always throws, so this slot cannot be copied into a new wrapper.
        /// </summary>
        public override StackValue Resolve() { throw new InvalidOperationException(); }
        /// <summary>
        /// Returns itself so typed reads keep going through the barrier-guarded methods.
        /// </summary>
        public override Numeric AsTyped() { return this; }
        public override double AsDouble() { var result = accessor.AsDouble(); Thread.MemoryBarrier(); return result; }
        public override short AsInt16() { var result = accessor.AsInt16(); Thread.MemoryBarrier(); return result; }
        public override TypeCode GetTypeCode() { return accessor.GetTypeCode(); }
        public override ushort AsUInt16() { var result = accessor.AsUInt16(); Thread.MemoryBarrier(); return result; }
        public override Type GetRuntimeType() { return accessor.GetRuntimeType(); }
        public override object GetValue() { var result = accessor.GetValue(); Thread.MemoryBarrier(); return result; }
        public override byte AsByte() { var result = accessor.AsByte(); Thread.MemoryBarrier(); return result; }
        public override int AsInt32() { var result = accessor.AsInt32(); Thread.MemoryBarrier(); return result; }
        public override ulong AsUInt64() { var result = accessor.AsUInt64(); Thread.MemoryBarrier(); return result; }
        public override float AsSingle() { var result = accessor.AsSingle(); Thread.MemoryBarrier(); return result; }
        /// <summary>
        /// The barrier precedes the write, unlike reads where it follows.
        /// </summary>
        public override void SetFieldValue(FieldInfo field, object value) { Thread.MemoryBarrier(); accessor.SetFieldValue(field, value); }
        public override uint AsUInt32() { var result = accessor.AsUInt32(); Thread.MemoryBarrier(); return result; }
        public override void SetValue(object value) { Thread.MemoryBarrier(); accessor.SetValue(value); }
        public override sbyte AsSByte() { var result = accessor.AsSByte(); Thread.MemoryBarrier(); return result; }
        public override long AsInt64() { var result = accessor.AsInt64(); Thread.MemoryBarrier(); return result; }
    }
    private sealed partial class PairAccessor : Accessor {
        private StackValue primary;
        private StackValue secondary;
        public override object GetValue() { return secondary.GetValue(); }
        public override bool HasValue() { return secondary != null; }
        /// <summary>
        /// secondary is written first, then primary receives the value read back from secondary, so
        /// both hold whatever secondary stored after its own conversion.
        /// </summary>
        public override void SetValue(object value) { secondary.SetValue(value); primary.SetValue(secondary.GetValue()); }
        public override StackValue Resolve() { return new PairAccessor(secondary, primary); }
        public override Type GetRuntimeType() { return secondary.GetRuntimeType(); }
    }
    private sealed partial class FieldValueAccessor : Accessor {
        private StackValue owner;
        private FieldInfo field;
        /// <summary>
        /// When the owner is a pointer and the field belongs to a struct, the struct is copied out
        /// of native memory with Marshal.PtrToStructure and the field is read from that copy.
        /// Otherwise it is read from the owner's managed value.
        /// </summary>
        public override object GetValue() { if (owner.GetRuntimeType().IsPointer && field.DeclaringType.IsValueType) return field.GetValue(Marshal.PtrToStructure(owner.GetNativeHandle(), field.DeclaringType)); else return field.GetValue(owner.GetValue()); }
        /// <summary>
        /// Writes go through the owner so that it can handle storing a modified value type back
        /// into its own location.
        /// </summary>
        public override void SetValue(object value) { owner.SetFieldValue(field, value); }
        public override Type GetRuntimeType() { return field.FieldType; }
        public override StackValue Resolve() { return new FieldValueAccessor(field, this.owner); }
    }
    private sealed class ArrayElementAccessor : Accessor {
        private int index;
        private Array elements;
        public ArrayElementAccessor(Array eh, int ei) { elements = eh; index = ei; }
        public override StackValue Resolve() { return new ArrayElementAccessor(elements, index); }
        public override Type GetRuntimeType() { return elements.GetType().GetElementType(); }
        /// <summary>
        /// For a struct element GetValue yields a boxed copy, so the field is set on that copy and
        /// the copy is written back. A reference-type element is mutated in place.
        /// </summary>
        public override void SetFieldValue(FieldInfo field, object value) { object o = (object)GetValue(); field.SetValue(o, value); if (o is ValueType) { SetValue(o); } }
        public override object GetValue() { return elements.GetValue(index); }
        public override void SetValue(object value) {
            object o;
            // Converts the value to the array's element type. Convert throws OverflowException
            // when out of range, for example 300 into a Byte array.
            switch (Type.GetTypeCode(elements.GetType().GetElementType())) {
            case TypeCode.Char: o = Convert.ToChar(value); break;
            case TypeCode.SByte: o = Convert.ToSByte(value); break;
            case TypeCode.Byte: o = Convert.ToByte(value); break;
            case TypeCode.Int16: o = Convert.ToInt16(value); break;
            case TypeCode.UInt16: o = Convert.ToUInt16(value); break;
            case TypeCode.Int32: o = Convert.ToInt32(value); break;
            case TypeCode.Boolean: o = Convert.ToBoolean(value); break;
            case TypeCode.Single: o = Convert.ToSingle(value); break;
            // An int stored into a uint array is reinterpreted rather than range-checked, so -1
            // becomes 4294967295.
            case TypeCode.UInt32: o = value is int ? unchecked((uint)(int)value) : Convert.ToUInt32(value); break;
            case TypeCode.Int64: o = Convert.ToInt64(value); break;
            // A long into a ulong array is likewise reinterpreted: -1L becomes
            // 18446744073709551615.
            case TypeCode.UInt64: o = value is long ? unchecked((ulong)(long)value) : Convert.ToUInt64(value); break;
            // Other element types are stored unchanged, and Array.SetValue throws
            // InvalidCastException if the value does not fit.
            default: o = value; break;
            }
            elements.SetValue(o, index);
        }
    }
    private sealed partial class MethodCallOperation : Numeric {
        private MethodBase method;
        public override StackValue Resolve() { return new MethodCallOperation(method); }
        /// <summary>
        /// The native handle is the method's function pointer taken from its runtime handle.
        /// </summary>
        public override IntPtr GetNativeHandle() { return method.MethodHandle.GetFunctionPointer(); }
        public override bool HasValue() { return method != null; }
        public override void SetValue(object value) { method = (MethodBase)value; }
        public override object GetValue() { return method; }
    }
    private sealed partial class IntPtrAccessor : Numeric {
        private StackValue inner;
        private IntPtr address;
        /// <summary>
        /// Picks a 32-bit or 64-bit integer wrapper from IntPtr.Size, so integer reads match the
        /// process pointer width.
        /// </summary>
        private static StackValue CreateForPointerSize(IntPtr value) {
            if (IntPtr.Size == 4) {
                return new Int32Value(value.ToInt32());
            }
            return new Int64Value(value.ToInt64());
        }
        public override sbyte AsSByte() { return inner.AsSByte(); }
        public override ushort AsUInt16() { return inner.AsUInt16(); }
        public override long AsInt64() { return inner.AsInt64(); }
        /// <summary>
        /// A zero address counts as having no value.
        /// </summary>
        public override bool HasValue() { return address != IntPtr.Zero; }
        public override unsafe void* AsPointer() { return ((IntPtr)address).ToPointer(); }
        public override byte AsByte() { return inner.AsByte(); }
        /// <summary>
        /// Unboxing throws InvalidCastException for anything but an IntPtr, and inner is rebuilt on
        /// every set so the integer views follow the address.
        /// </summary>
        public override void SetValue(object value) { address = (IntPtr)value; inner = CreateForPointerSize(address); }
        public override uint AsUInt32() { return inner.AsUInt32(); }
        public override UIntPtr AsNativeUInt() { return inner.AsNativeUInt(); }
        public override IntPtr GetNativeHandle() { return address; }
    }
}
