/*
 * Nested Accessor subclasses of DynamicValue that hold or forward stack values. BoolNotCombiner
 * keeps a boxed System.Reflection.Pointer and its pointer type, plus an Int32Value or Int64Value
 * holding the same address in Inner, which most of its conversions read from. HandleValue holds a
 * struct, and ArgumentArray holds an array. AddressValue, ConvertedValue, FieldReference and
 * ArrayElementAccessor forward reads and writes to another value, an owner's field or an array
 * element. BoxedValue wraps another StackValue and adds a full memory barrier after each read
 * shown and before each write.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class DynamicValue
{
    private sealed partial class BoolNotCombiner : Accessor
    {
        /// <summary>
        /// The operand that is a BoolNotCombiner gives the width and the result type: left is tried
        /// first, and right is cast, so an InvalidCastException follows if neither is one. When it
        /// reports TypeCode.UInt32 the subtraction is 32-bit, otherwise 64-bit. For example,
        /// unsigned 32-bit 2 minus 5 gives 0xFFFFFFFD unchecked, which becomes -3, while with
        /// checkOverflow it throws OverflowException.
        /// </summary>
        public static unsafe StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            BoolNotCombiner pointer = left as BoolNotCombiner ?? (BoolNotCombiner)right;
            IntPtr address;

            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                int difference;
                if (isUnsigned)
                {
                    uint first = left.ToUInt32();
                    uint second = right.ToUInt32();
                    uint result = checkOverflow ? checked(first - second) : unchecked(first - second);
                    // This only reinterprets the bits, so it cannot throw even when checked
                    // subtraction is off.
                    difference = unchecked((int)result);
                }
                else
                {
                    int first = left.ToInt32();
                    int second = right.ToInt32();
                    difference = checkOverflow ? checked(first - second) : unchecked(first - second);
                }
                address = new IntPtr(difference);
            }
            else
            {
                long difference;
                if (isUnsigned)
                {
                    ulong first = left.ToUInt64();
                    ulong second = right.ToUInt64();
                    ulong result = checkOverflow ? checked(first - second) : unchecked(first - second);
                    difference = unchecked((long)result);
                }
                else
                {
                    long first = left.ToInt642();
                    long second = right.ToInt642();
                    difference = checkOverflow ? checked(first - second) : unchecked(first - second);
                }
                address = new IntPtr(difference);
            }

            // The difference is boxed with the pointer operand's type, so pointer minus integer
            // stays a pointer of that type and does not become a plain integer.
            object boxed = Pointer.Box(address.ToPointer(), pointer.GetValueType());
            return new BoolNotCombiner(boxed, pointer.GetValueType());
        }

        /// <summary>
        /// Builds the integer mirror stored in Inner. Null maps to address zero, and Pointer.Unbox
        /// throws for anything that is not a boxed pointer. The result width follows IntPtr.Size,
        /// so a 32-bit process gets an Int32Value and a 64-bit process an Int64Value.
        /// </summary>
        private static unsafe StackValue WrapObject(object value)
        {
            IntPtr address = value == null ? IntPtr.Zero : new IntPtr(Pointer.Unbox(value));
            if (IntPtr.Size == 4)
            {
                return new Int32Value(address.ToInt32());
            }
            return new Int64Value(address.ToInt64());
        }

        public override uint ToUInt32()
        {
            return Inner.ToUInt32();
        }

        public override float ToSingle()
        {
            return Inner.ToSingle();
        }

        /// <summary>
        /// Rebuilds Inner together with BoxedValue so the integer conversions keep matching the
        /// stored pointer. BoxedType is left unchanged.
        /// </summary>
        public override void SetValue(object value)
        {
            BoxedValue = value;
            Inner = WrapObject(value);
        }

        public override byte ToByte()
        {
            return Inner.ToByte();
        }

        /// <summary>
        /// Returns 8 for equal, 16 for less-than and 1 for greater-than, picked by the same width
        /// rule as Subtract. The isUnsigned flag changes the answer. For 0xFFFFFFFF against 1, the
        /// signed compare reads -1 &lt; 1 and gives 16, while the unsigned compare gives 1.
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
        {
            BoolNotCombiner pointer = left as BoolNotCombiner ?? (BoolNotCombiner)right;
            int result;

            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                if (isUnsigned)
                {
                    uint first = left.ToUInt32();
                    uint second = right.ToUInt32();
                    if (first == second)
                        result = 8;
                    else if (first < second)
                        result = 16;
                    else
                        result = 1;
                }
                else
                {
                    int first = left.ToInt32();
                    int second = right.ToInt32();
                    if (first == second)
                        result = 8;
                    else if (first < second)
                        result = 16;
                    else
                        result = 1;
                }
            }
            else
            {
                if (isUnsigned)
                {
                    ulong first = left.ToUInt64();
                    ulong second = right.ToUInt64();
                    if (first == second)
                        result = 8;
                    else if (first < second)
                        result = 16;
                    else
                        result = 1;
                }
                else
                {
                    long first = left.ToInt642();
                    long second = right.ToInt642();
                    if (first == second)
                        result = 8;
                    else if (first < second)
                        result = 16;
                    else
                        result = 1;
                }
            }

            return new Int32Value(result);
        }

        /// <summary>
        /// Reads the address from the boxed pointer itself rather than from Inner.
        /// </summary>
        public override unsafe void* ToPointer2()
        {
            return Pointer.Unbox(BoxedValue);
        }

        /// <summary>
        /// The clone shares the boxed pointer but builds its own Inner from it.
        /// </summary>
        public override StackValue Clone()
        {
            return new BoolNotCombiner(BoxedValue, BoxedType);
        }

        public override ushort ToUInt16()
        {
            return Inner.ToUInt16();
        }

        public override ulong ToUInt64()
        {
            return Inner.ToUInt64();
        }

        /// <summary>
        /// Casting works on the integer form of the address.
        /// </summary>
        public override object Cast(Type type, bool checkOverflow)
        {
            return Inner.Cast(type, checkOverflow);
        }

        public BoolNotCombiner(object value, Type type)
        {
            BoxedValue = value;
            BoxedType = type;
            Inner = WrapObject(value);
        }
    }

    private sealed partial class HandleValue : Accessor
    {
        /// <summary>
        /// Holds either null or a boxed value-type instance, and SetValue enforces this.
        /// </summary>
        private object Source;

        public override void SetValue(object value)
        {
            // Any reference-type object is rejected with ArgumentException, and null is accepted.
            if (value != null && !(value is ValueType))
            {
                throw new ArgumentException();
            }
            Source = value;
        }

        /// <summary>
        /// Makes a shallow copy of the struct. A default instance is created, then every instance
        /// field, public or not, is copied onto it. FieldInfo.SetValue on a boxed struct changes
        /// that box in place, so the copy collects the values. Reference-typed fields still point
        /// at the same objects as in the source.
        /// </summary>
        public override StackValue Clone()
        {
            object copy;
            if (Source == null)
            {
                copy = null;
            }
            else
            {
                Type type = Source.GetType();
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                copy = Activator.CreateInstance(type);
                for (int index = 0; index < fields.Length; index++)
                {
                    FieldInfo field = fields[index];
                    field.SetValue(copy, field.GetValue(Source));
                }
            }
            return new HandleValue(copy);
        }

        public override object GetValue()
        {
            return Source;
        }
    }

    private sealed class ArgumentArray : Accessor
    {
        /// <summary>
        /// Null is allowed, and ToBoolean then reports false.
        /// </summary>
        private Array Elements;

        public override object GetValue()
        {
            return Elements;
        }

        public override StackValue Clone()
        {
            // The clone shares the same array instance, so element writes through either are seen
            // by both.
            return new ArgumentArray(Elements);
        }

        public override bool ToBoolean()
        {
            return Elements != null;
        }

        public override void SetValue(object value)
        {
            // A non-null value that is not an Array throws InvalidCastException.
            Elements = (Array)value;
        }

        public ArgumentArray(Array elements)
        {
            Elements = elements;
        }
    }

    /// <summary>
    /// Subclasses report IsNullValue as true whatever they refer to.
    /// </summary>
    private abstract class AccessorBase : Accessor
    {
        public override bool IsNullValue()
        {
            return true;
        }
    }

    /// <summary>
    /// Forwards every shown read and write to Inner, so writes through it change the referenced
    /// value and do not touch a copy.
    /// </summary>
    private sealed class AddressValue : AccessorBase
    {
        private StackValue Inner;

        public override void SetFieldValue(FieldInfo field, object value)
        {
            Inner.SetFieldValue(field, value);
        }

        public override Type GetValueType()
        {
            return Inner.GetValueType();
        }

        public override bool ToBoolean()
        {
            return Inner != null;
        }

        public override StackValue Clone()
        {
            // The clone refers to the same Inner, so it still reaches the same target.
            return new AddressValue(Inner);
        }

        public override object GetValue()
        {
            return Inner.GetValue();
        }

        public override void SetValue(object value)
        {
            Inner.SetValue(value);
        }

        public AddressValue(StackValue inner)
        {
            Inner = inner;
        }
    }

    /// <summary>
    /// Reads fetch from Wrapped first and then issue the barrier, and writes issue the barrier
    /// before storing. Later memory accesses therefore cannot move ahead of a read, and earlier
    /// ones cannot move past a write.
    /// </summary>
    private sealed class BoxedValue : Accessor
    {
        private StackValue Wrapped;

        public override bool IsNullValue()
        {
            return Wrapped.IsNullValue();
        }

        public override byte ToByte()
        {
            byte value = Wrapped.ToByte();
            Thread.MemoryBarrier();
            return value;
        }

        public override float ToSingle()
        {
            float value = Wrapped.ToSingle();
            Thread.MemoryBarrier();
            return value;
        }

        public override sbyte ToSByte()
        {
            sbyte value = Wrapped.ToSByte();
            Thread.MemoryBarrier();
            return value;
        }

        public override TypeCode GetTypeCode()
        {
            return Wrapped.GetTypeCode();
        }

        /// <summary>
        /// Cloning is refused outright with InvalidOperationException.
        /// </summary>
        public override StackValue Clone()
        {
            throw new InvalidOperationException();
        }

        public override void SetValue(object value)
        {
            Thread.MemoryBarrier();
            Wrapped.SetValue(value);
        }

        public override int ToInt32()
        {
            int value = Wrapped.ToInt32();
            Thread.MemoryBarrier();
            return value;
        }

        public override void SetFieldValue(FieldInfo field, object value)
        {
            Thread.MemoryBarrier();
            Wrapped.SetFieldValue(field, value);
        }

        public override short ToInt16()
        {
            short value = Wrapped.ToInt16();
            Thread.MemoryBarrier();
            return value;
        }

        public override ushort ToUInt16()
        {
            ushort value = Wrapped.ToUInt16();
            Thread.MemoryBarrier();
            return value;
        }

        /// <summary>
        /// Returns this wrapper, so callers keep the barrier behaviour.
        /// </summary>
        public override Accessor AsEmptyValue()
        {
            return this;
        }

        public override bool ToBoolean()
        {
            bool value = Wrapped.ToBoolean();
            Thread.MemoryBarrier();
            return value;
        }

        public override long ToInt642()
        {
            long value = Wrapped.ToInt642();
            Thread.MemoryBarrier();
            return value;
        }

        public override double ToDouble()
        {
            double value = Wrapped.ToDouble();
            Thread.MemoryBarrier();
            return value;
        }

        public override uint ToUInt32()
        {
            uint value = Wrapped.ToUInt32();
            Thread.MemoryBarrier();
            return value;
        }

        /// <summary>
        /// Type queries pass through with no barrier.
        /// </summary>
        public override Type GetValueType()
        {
            return Wrapped.GetValueType();
        }

        public override ulong ToUInt64()
        {
            ulong value = Wrapped.ToUInt64();
            Thread.MemoryBarrier();
            return value;
        }

        public override object GetValue()
        {
            object value = Wrapped.GetValue();
            Thread.MemoryBarrier();
            return value;
        }

        public BoxedValue(StackValue wrapped)
        {
            Wrapped = wrapped;
        }
    }

    private sealed partial class ConvertedValue : AccessorBase
    {
        /// <summary>
        /// Second is the value that reads come from, and First is refreshed after each write.
        /// </summary>
        private StackValue First;
        private StackValue Second;

        public override bool ToBoolean()
        {
            return Second != null;
        }

        public override object GetValue()
        {
            return Second.GetValue();
        }

        /// <summary>
        /// The order matters: Second takes the value first, and then First receives whatever Second
        /// now reports. Any change Second makes while storing is therefore what First gets.
        /// </summary>
        public override void SetValue(object value)
        {
            Second.SetValue(value);
            First.SetValue(Second.GetValue());
        }

        public override StackValue Clone()
        {
            // The clone shares both inner values and does not copy them.
            return new ConvertedValue(Second, First);
        }

        public override Type GetValueType()
        {
            return Second.GetValueType();
        }
    }

    private sealed partial class FieldReference : AccessorBase
    {
        private StackValue Owner;
        private FieldInfo Field;

        /// <summary>
        /// The write goes through the owner's SetFieldValue, so it lands in the owner and not in a
        /// fetched copy.
        /// </summary>
        public override void SetValue(object value)
        {
            Owner.SetFieldValue(Field, value);
        }

        public override Type GetValueType()
        {
            return Field.FieldType;
        }

        public override StackValue Clone()
        {
            // Shares the same owner and field, so the clone reads and writes the same location.
            return new FieldReference(Field, Owner);
        }

        /// <summary>
        /// When the owner holds a pointer and the field belongs to a struct, the struct is
        /// marshalled from the native address into a managed copy, and the field is read from that
        /// copy. In every other case the field is read from the owner's current value.
        /// </summary>
        public override object GetValue()
        {
            object target;
            if (Owner.GetValueType().IsPointer && Field.DeclaringType.IsValueType)
            {
                target = Marshal.PtrToStructure(Owner.ToNativeInt(), Field.DeclaringType);
            }
            else
            {
                target = Owner.GetValue();
            }
            return Field.GetValue(target);
        }
    }

    private sealed partial class ArrayElementAccessor : AccessorBase
    {
        private int Index;
        private Array Array;

        /// <summary>
        /// Reads the element on each call, so later writes to the array are seen. An index outside
        /// the array's bounds throws.
        /// </summary>
        public override object GetValue()
        {
            return Array.GetValue(Index);
        }
    }
}
