/*
 * Lets callers read and write an array slot, a method reference, native-sized pointers, enum
 * values and raw unmanaged memory through one Accessor interface. The array and memory accessors
 * derive from IndexedAccessorBase and act on their storage in place; the rest are value accessors
 * that hold their own value. IntPtrAccessor, UIntPtrAccessor and EnumAccessor keep the raw value
 * beside an inner Int32Value or Int64Value, which is chosen by pointer size or by the enum's
 * underlying type. Most numeric conversions go to that inner accessor, and SetValue rebuilds it
 * whenever the raw value changes. Resolve returns a new accessor over the current value.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class Arithmetic {

    private sealed partial class ArrayElementAccessor : IndexedAccessorBase
    {
        /// <summary>
        /// Stores the array and index unchecked; a bad index only fails later in Array.GetValue or
        /// SetValue.
        /// </summary>
        public ArrayElementAccessor(Array items, Int32 index) { Items = items; Index = index; }

        /// <summary>
        /// Array.SetValue widens primitives but will not narrow them, so a boxed Int64 5 written
        /// into an Int32[] would fail unless it is converted first. Out-of-range values throw
        /// OverflowException from Convert; for example, 300 into a Byte[] throws. Floating, Boolean
        /// and reference element types receive the value unconverted.
        /// </summary>
        public override void SetValue(Object a)
        {
            switch (Type.GetTypeCode(Items.GetType().GetElementType()))
            {
                case TypeCode.Char:
                    a = Convert.ToChar(a);
                    break;
                case TypeCode.SByte:
                    a = Convert.ToSByte(a);
                    break;
                case TypeCode.Byte:
                    a = Convert.ToByte(a);
                    break;
                case TypeCode.Int16:
                    a = Convert.ToInt16(a);
                    break;
                case TypeCode.UInt16:
                    a = Convert.ToUInt16(a);
                    break;
                case TypeCode.Int32:
                    a = Convert.ToInt32(a);
                    break;
                case TypeCode.UInt32:
                    a = Convert.ToUInt32(a);
                    break;
                case TypeCode.Int64:
                    a = Convert.ToInt64(a);
                    break;
                case TypeCode.UInt64:
                    a = Convert.ToUInt64(a);
                    break;
            }

            Items.SetValue(a, Index);
        }

        public override Object GetValue() { return Items.GetValue(Index); }
        public override Type GetReferenceType() { return Items.GetType().GetElementType(); }
    }

    private sealed class MethodBaseAccessor : ValueAccessorBase
    {
        /// <summary>
        /// May be null; ToBoolean then reports false.
        /// </summary>
        private MethodBase method;

        public MethodBaseAccessor(MethodBase a) { method = a; }
        /// <summary>
        /// The copy holds the same MethodBase, but a later SetValue on either accessor does not
        /// change the other.
        /// </summary>
        public override Accessor Resolve() { return new MethodBaseAccessor(method); }
        public override Object GetValue() { return method; }
        public override void SetValue(Object a) { method = (MethodBase)a; }
        public override Boolean ToBoolean() { return method != null; }
        /// <summary>
        /// Throws NullReferenceException when no method is held.
        /// </summary>
        public override IntPtr ToIntPtr() { return method.MethodHandle.GetFunctionPointer(); }
        public override Type GetReferenceType() { return typeof(MethodBase); }
    }

    private sealed partial class IntPtrAccessor : ValueAccessorBase
    {
        /// <summary>
        /// Int32Value in a 4-byte-pointer process, otherwise Int64Value; rebuilt by SetValue so it
        /// always mirrors pointer.
        /// </summary>
        private Accessor inner;
        private IntPtr pointer;

        /// <summary>
        /// Matches width to the process, so ToInt32 is never called on a 64-bit address; for
        /// example, 0x1000 in a 64-bit process becomes Int64Value(4096).
        /// </summary>
        private static Accessor CreateFromIntPtr(IntPtr a)
        {
            if (IntPtr.Size == 4)
            { return new Int32Value(a.ToInt32()); }

            return new Int64Value(a.ToInt64());
        }

        public override unsafe void* ToPointer2() { return pointer.ToPointer(); }
        public override Object GetValue() { return pointer; }
        public override SByte ToSByte() { return inner.ToSByte(); }
        public override Int16 ToInt16() { return inner.ToInt16(); }
        public override UInt64 ToUInt64() { return inner.ToUInt64(); }
        public override UIntPtr AsUIntPtr() { return inner.AsUIntPtr(); }
        public override Int64 ToInt642() { return inner.ToInt642(); }
        public override Int32 ToInt32() { return inner.ToInt32(); }
        public override Double ToDouble() { return inner.ToDouble(); }
        public override IntPtr ToIntPtr() { return pointer; }
        public override TypeCode GetTypeCode() { return inner.GetTypeCode(); }
        public override Object ToType(Type a, Boolean b) { return inner.ToType(a, b); }
        public override Accessor Resolve() { return new IntPtrAccessor(pointer); }
        public override Single ToSingle() { return inner.ToSingle(); }
        /// <summary>
        /// Any nonzero address counts as true.
        /// </summary>
        public override Boolean ToBoolean() { return pointer != IntPtr.Zero; }
        public override UInt32 ToUInt32() { return inner.ToUInt32(); }
        public override UInt16 ToUInt16() { return inner.ToUInt16(); }
        public override Byte ToByte() { return inner.ToByte(); }
        public override Type GetReferenceType() { return typeof(IntPtr); }

        public override void SetValue(Object a)
        {
            // The cast throws InvalidCastException unless the object is a boxed IntPtr.
            pointer = (IntPtr)a;
            // Without this step the numeric conversions would keep reporting the previous address.
            inner = CreateFromIntPtr(pointer);
        }
    }

    private sealed partial class UIntPtrAccessor : ValueAccessorBase
    {
        private Accessor inner;
        private UIntPtr pointer;

        public UIntPtrAccessor(UIntPtr a)
        {
            pointer = a;
            inner = CreateFromUIntPtr(pointer);
        }

        /// <summary>
        /// Unsigned bits are reinterpreted as signed in an unchecked context, so in a 32-bit
        /// process 0xFFFFFFFF is stored as -1. In a 64-bit process, values of 2^63 and above become
        /// negative.
        /// </summary>
        private static Accessor CreateFromUIntPtr(UIntPtr a)
        {
            if (IntPtr.Size == 4)
            { return new Int32Value((Int32)a.ToUInt32()); }

            return new Int64Value((Int64)a.ToUInt64());
        }

        public override SByte ToSByte() { return inner.ToSByte(); }
        public override Accessor Resolve() { return new UIntPtrAccessor(pointer); }
        public override unsafe void* ToPointer2() { return pointer.ToPointer(); }
        public override Int64 ToInt642() { return inner.ToInt642(); }
        public override Double ToDouble() { return inner.ToDouble(); }
        public override Object GetValue() { return pointer; }

        public override void SetValue(Object a)
        {
            pointer = (UIntPtr)a;
            inner = CreateFromUIntPtr(pointer);
        }

        public override Object ToType(Type a, Boolean b) { return inner.ToType(a, b); }
        /// <summary>
        /// Goes through the signed inner value, unlike AsUIntPtr, which returns the unsigned
        /// pointer unchanged.
        /// </summary>
        public override IntPtr ToIntPtr() { return inner.ToIntPtr(); }
        public override Single ToSingle() { return inner.ToSingle(); }
        public override Boolean ToBoolean() { return pointer != UIntPtr.Zero; }
        public override UInt64 ToUInt64() { return inner.ToUInt64(); }
        public override Int16 ToInt16() { return inner.ToInt16(); }
        public override UIntPtr AsUIntPtr() { return pointer; }
        public override Int32 ToInt32() { return inner.ToInt32(); }
        public override Byte ToByte() { return inner.ToByte(); }
        public override TypeCode GetTypeCode() { return inner.GetTypeCode(); }
        public override UInt16 ToUInt16() { return inner.ToUInt16(); }
        public override UInt32 ToUInt32() { return inner.ToUInt32(); }
    }

    private sealed partial class EnumAccessor : ValueAccessorBase
    {
        private Accessor inner;
        private Enum enumValue;

        /// <summary>
        /// Null is rejected; a non-Enum object fails the cast with InvalidCastException.
        /// </summary>
        public override void SetValue(Object a)
        {
            if (a == null)
            { throw new ArgumentException(); }

            enumValue = (Enum)a;
            inner = CreateFromEnum(enumValue);
        }

        public override SByte ToSByte() { return inner.ToSByte(); }
        public override Double ToDouble() { return inner.ToDouble(); }

        /// <summary>
        /// Picks the 32- or 64-bit reading so the IntPtr matches the process width.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            Int64 x;
            if (IntPtr.Size == 4)
            { x = ToInt32(); }
            else
            { x = ToInt642(); }

            return new IntPtr(x);
        }

        public override UInt64 ToUInt64() { return inner.ToUInt64(); }
        public override Int64 ToInt642() { return inner.ToInt642(); }
        public override UInt16 ToUInt16() { return inner.ToUInt16(); }
        public override Byte ToByte() { return inner.ToByte(); }
        public override Object GetValue() { return enumValue; }

        /// <summary>
        /// Enum.GetTypeCode gives the underlying type. Signed types up to 32 bits widen into
        /// Int32Value, and unsigned types up to 32 bits are reinterpreted, so a UInt32 enum of
        /// 0xFFFFFFFF stores -1. UInt64 is handled the same way in Int64Value, and any other
        /// underlying type throws.
        /// </summary>
        private static Accessor CreateFromEnum(Enum a)
        {
            switch (a.GetTypeCode())
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                    return new Int32Value(Convert.ToInt32(a));

                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                    return new Int32Value((Int32)Convert.ToUInt32(a));

                case TypeCode.Int64:
                    return new Int64Value(Convert.ToInt64(a));

                case TypeCode.UInt64:
                    return new Int64Value((Int64)Convert.ToUInt64(a));

                default:
                    throw new InvalidOperationException();
            }
        }

        public override Type GetReferenceType() { return enumValue.GetType(); }
        public override Single ToSingle() { return inner.ToSingle(); }

        /// <summary>
        /// In a 32-bit process only the low 32 bits are used.
        /// </summary>
        public override UIntPtr AsUIntPtr()
        {
            UInt64 y;
            if (IntPtr.Size != 4)
            { y = ToUInt64(); }
            else
            { y = ToUInt32(); }

            return new UIntPtr(y);
        }

        public override Int32 ToInt32() { return inner.ToInt32(); }
        public override UInt32 ToUInt32() { return inner.ToUInt32(); }
        public override Int16 ToInt16() { return inner.ToInt16(); }
        /// <summary>
        /// Returns the numeric inner result, so the enum type itself is lost.
        /// </summary>
        public override Accessor Unbox() { return inner.Unbox(); }
        public override Object ToType(Type a, Boolean b) { return inner.ToType(a, b); }
        /// <summary>
        /// The copy starts from the current enum value and does not track later changes to this
        /// accessor.
        /// </summary>
        public override Accessor Resolve() { return new EnumAccessor(enumValue); }
        public override TypeCode GetTypeCode() { return inner.GetTypeCode(); }
    }

    private sealed partial class MemoryAccessor : IndexedAccessorBase
    {
        /// <summary>
        /// The type of the value at Pointer; only GetValue uses it.
        /// </summary>
        private Type TargetType;
        /// <summary>
        /// Every conversion reads memory at this address when called, so results reflect its
        /// current contents, and nothing is cached.
        /// </summary>
        private IntPtr Pointer;

        public override Int16 ToInt16() { return Marshal.ReadInt16(Pointer); }
        /// <summary>
        /// Reads 8 bytes and reinterprets the signed result, so -1 becomes UInt64.MaxValue.
        /// </summary>
        public override UInt64 ToUInt64() { return (UInt64)Marshal.ReadInt64(Pointer); }
        /// <summary>
        /// Reports no type code because raw memory carries no type information.
        /// </summary>
        public override TypeCode GetTypeCode() { return TypeCode.Empty; }
        /// <summary>
        /// Reinterprets the 8 bytes bit for bit rather than converting an integer, so bits
        /// 0x3FF0000000000000 read as 1.0.
        /// </summary>
        public override Double ToDouble() { return BitConverter.ToDouble(BitConverter.GetBytes(Marshal.ReadInt64(Pointer)), 0); }

        /// <summary>
        /// The UInt32 cast zero-extends the 32-bit read, so 0x80000000 stays 2147483648 instead of
        /// becoming negative.
        /// </summary>
        public override UIntPtr AsUIntPtr()
        {
            Int64 e;
            if (IntPtr.Size != 4)
            { e = Marshal.ReadInt64(Pointer); }
            else
            { e = (UInt32)Marshal.ReadInt32(Pointer); }

            return new UIntPtr((UInt64)e);
        }

        public override Int32 ToInt32() { return Marshal.ReadInt32(Pointer); }
        public override Byte ToByte() { return Marshal.ReadByte(Pointer); }
        /// <summary>
        /// Reads 2 bytes as one UTF-16 code unit.
        /// </summary>
        public override Char ToChar() { return (Char)Marshal.ReadInt16(Pointer); }
        public override Single ToSingle() { return BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(Pointer)), 0); }

        /// <summary>
        /// Marshal.PtrToStructure copies the memory into a new boxed value of TargetType, so
        /// changing that box does not write back. Reference target types throw
        /// InvalidOperationException.
        /// </summary>
        public override Object GetValue()
        {
            if (TargetType.IsValueType)
            { return Marshal.PtrToStructure(Pointer, TargetType); }

            throw new InvalidOperationException();
        }

        public override UInt32 ToUInt32() { return (UInt32)Marshal.ReadInt32(Pointer); }

        /// <summary>
        /// In a 32-bit process the 4-byte read is sign-extended, and IntPtr of that width holds it.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            Int64 x;
            if (IntPtr.Size == 4)
            { x = Marshal.ReadInt32(Pointer); }
            else
            { x = Marshal.ReadInt64(Pointer); }

            return new IntPtr(x);
        }

        /// <summary>
        /// Unchecked cast, so byte 0xFF reads as -1.
        /// </summary>
        public override SByte ToSByte() { return (SByte)Marshal.ReadByte(Pointer); }
        public override UInt16 ToUInt16() { return (UInt16)Marshal.ReadInt16(Pointer); }
        public override Int64 ToInt642() { return Marshal.ReadInt64(Pointer); }
    }
}
