/*
 * Exposes several kinds of values through the accessor API: memory at an unmanaged address, a
 * container's size reached through a reflected field, and pointer-sized, enum and pointer values
 * that hand most conversions to an inner integer accessor. EntryRange groups SlotEntry records
 * under begin and finish bounds. Emitter keeps a list of such ranges and a stack of indexes into
 * it. When a FieldAccessor2's field holds an Emitter, writing an int through SetRawValue reaches
 * Emitter.SetSize, which pushes the index of every range ending at that value, and reading gives
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

public partial class Accessors
{
    /// <summary>
    /// Reads and writes raw memory at a fixed address through Marshal, choosing the width from the
    /// method called, or for writes from the argument's runtime type.
    /// </summary>
    private sealed class PointerAccessor : ReferenceAccessorBase
    {
        /// <summary>
        /// Decides the path in GetRawValue and SetRawValue: value types are marshalled as a whole
        /// structure, and anything else goes through the type-code switch.
        /// </summary>
        private Type valueType;
        /// <summary>
        /// Every read and write goes to this address, and copies keep the same one.
        /// </summary>
        private IntPtr address;
        /// <summary>
        /// Reports Empty as its type code, while GetValueType reports System.Reflection.Pointer.
        /// </summary>
        public override System.TypeCode GetTypeCode()
        {
            return System.TypeCode.Empty;
        }
        /// <summary>
        /// The copy gets the same address and type, so both accessors read and write the same
        /// memory.
        /// </summary>
        public override IValueAccessor Copy()
        {
            IntPtr cl = this.address;
            PointerAccessor cm = this;
            return new PointerAccessor(cl, cm.valueType);
        }
        /// <summary>
        /// 获取 sbyte类型数据
        /// </summary>
        public override sbyte ToSByte()
        {
            // Reads one byte and reinterprets it as signed, so 0xFF gives -1.
            return (sbyte)System.Runtime.InteropServices.Marshal.ReadByte(this.address);
        }
        public override object GetRawValue()
        {
            // Builds a new boxed structure from the bytes at the address on each call; when
            // valueType is not a value type it throws.
            if (valueType.IsValueType)
            {
                return System.Runtime.InteropServices.Marshal.PtrToStructure(this.address, this.valueType);
            }
            throw new System.InvalidOperationException();
        }

        /// <summary>
        /// 获得ushort类型数据
        /// </summary>
        public override ushort ToUInt16()
        {
            // Reads 16 bits as a short and reinterprets them, so -1 gives 65535.
            return (ushort)System.Runtime.InteropServices.Marshal.ReadInt16(this.address);
        }

        /// <summary>
        /// 获取short类型数据
        /// </summary>
        public override short ToInt16()
        {
            return System.Runtime.InteropServices.Marshal.ReadInt16(this.address);
        }

        /// <summary>
        /// A null argument throws before anything is written.
        /// </summary>
        public override void SetRawValue(object e)
        {
            if (e == null)
            {
                throw new System.ArgumentException();
            }
            if (valueType.IsValueType)
            {
                // Passing false means any old contents at the address are not released before the
                // new structure is copied in.
                System.Runtime.InteropServices.Marshal.StructureToPtr(e, this.address, false);
                return;
            }
            // When valueType is not a value type, the argument's own runtime type picks how many
            // bytes are written: 1 for SByte and Byte, 2 for Char, Int16 and UInt16, 4 for Int32,
            // UInt32 and Single, 8 for the rest.
            System.Type ci = e.GetType();
            System.TypeCode cj = System.Type.GetTypeCode(ci);
            switch (cj)
            {
                case TypeCode.Char:
                    // A char is written as its 16-bit code unit, which ToChar reads back.
                    System.Runtime.InteropServices.Marshal.WriteInt16(this.address, System.Convert.ToChar(e));
                    return;
                case TypeCode.SByte:
                    {
                        sbyte value2 = Convert.ToSByte(e);
                        System.Runtime.InteropServices.Marshal.WriteByte(this.address, (byte)value2);
                        return;
                    }
                case TypeCode.Byte:
                    System.Runtime.InteropServices.Marshal.WriteByte(this.address, System.Convert.ToByte(e));
                    return;
                case TypeCode.Int16:
                    System.Runtime.InteropServices.Marshal.WriteInt16(this.address, System.Convert.ToInt16(e));
                    return;
                case TypeCode.UInt16:
                    {
                        // The cast keeps the bits, so 65535 is stored as 0xFFFF and ToUInt16
                        // returns 65535 again.
                        short value7 = (short)System.Convert.ToUInt16(e);
                        System.Runtime.InteropServices.Marshal.WriteInt16(this.address, value7);
                        return;
                    }
                case TypeCode.Int32:
                    System.Runtime.InteropServices.Marshal.WriteInt32(this.address, System.Convert.ToInt32(e));
                    return;
                case TypeCode.UInt32:
                    // Same bit-keeping cast for 32 bits: 4294967295 is stored as 0xFFFFFFFF.
                    System.Runtime.InteropServices.Marshal.WriteInt32(this.address, (int)System.Convert.ToUInt32(e));
                    return;
                case TypeCode.Int64:
                    System.Runtime.InteropServices.Marshal.WriteInt64(this.address, System.Convert.ToInt64(e));
                    return;
                case TypeCode.UInt64:
                    {
                        ulong value15 = System.Convert.ToUInt64(e);
                        System.Runtime.InteropServices.Marshal.WriteInt64(this.address, (long)value15);
                        return;
                    }
                case TypeCode.Single:
                    {
                        // The float's IEEE bits travel through a byte array into an int, so 1.0f
                        // is written as 1065353216 (0x3F800000).
                        float value17 = System.Convert.ToSingle(e);
                        byte[] bytes = System.BitConverter.GetBytes(value17);
                        int value18 = System.BitConverter.ToInt32(bytes, 0);
                        System.Runtime.InteropServices.Marshal.WriteInt32(this.address, value18);
                        return;
                    }
                case TypeCode.Double:
                    {
                        // Same bit transfer as Single, but with 64 bits via a long.
                        byte[] bytes2 = System.BitConverter.GetBytes(System.Convert.ToDouble(e));
                        long value21 = System.BitConverter.ToInt64(bytes2, 0);
                        System.Runtime.InteropServices.Marshal.WriteInt64(this.address, value21);
                        return;
                    }
                default:
                    // Types outside the listed codes, such as Boolean, Decimal or String, are
                    // rejected here.
                    throw new System.ArgumentException();
            }
        }

        /// <summary>
        /// 获取ulong类型数据
        /// </summary>
        public override ulong ToUInt64()
        {
            // Reads 64 bits as a long and reinterprets them, so -1 gives 18446744073709551615.
            return (ulong)(System.Runtime.InteropServices.Marshal.ReadInt64(this.address));
        }

        /// <summary>
        /// 获取uint类型数据
        /// </summary>
        public override uint ToUInt32()
        {
            return (uint)(System.Runtime.InteropServices.Marshal.ReadInt32(this.address));
        }

        /// <summary>
        /// 获取int类型数据
        /// </summary>
        public override int ToInt322()
        {
            return System.Runtime.InteropServices.Marshal.ReadInt32(this.address);
        }

        /// <summary>
        /// 获取float类型数据
        /// </summary>
        public override float ToSingle()
        {
            // Reverses the Single write: the int 1065353216 read here becomes 1.0f.
            return System.BitConverter.ToSingle(System.BitConverter.GetBytes(System.Runtime.InteropServices.Marshal.ReadInt32(this.address)), 0);
        }

        /// <summary>
        /// 获取byte类型数据
        /// </summary>
        public override byte ToByte()
        {
            return System.Runtime.InteropServices.Marshal.ReadByte(this.address);
        }

        /// <summary>
        /// 获取UIntPtr类型数据
        /// </summary>
        public override UIntPtr ToNativeUInt()
        {
            // On a 32-bit process the int is first cast to uint, so the value is zero-extended:
            // 0xFFFFFFFF becomes 4294967295, not -1.
            long value = System.IntPtr.Size == 4 ? (uint)System.Runtime.InteropServices.Marshal.ReadInt32(this.address) : System.Runtime.InteropServices.Marshal.ReadInt64(this.address);
            return new System.UIntPtr((ulong)value);
        }

        /// <summary>
        /// 获取char类型数据
        /// </summary>
        public override char ToChar()
        {
            return (char)System.Runtime.InteropServices.Marshal.ReadInt16(this.address);
        }
        /// <summary>
        /// 获取IntPtr类型数据
        /// </summary>
        public override IntPtr GetIntPtr()
        {
            // Unlike ToNativeUInt, the 32-bit read here is sign-extended, so 0xFFFFFFFF becomes an
            // IntPtr of -1.
            long value = (long)((System.IntPtr.Size == 4) ? System.Runtime.InteropServices.Marshal.ReadInt32(this.address) : System.Runtime.InteropServices.Marshal.ReadInt64(this.address));
            return new System.IntPtr(value);
        }

        /// <summary>
        /// 获取long类型数据
        /// </summary>
        public override long ToInt642()
        {
            return System.Runtime.InteropServices.Marshal.ReadInt64(this.address);
        }

        /// <summary>
        /// 类型
        /// </summary>
        public override Type GetValueType()
        {
            return typeof(System.Reflection.Pointer);
        }

        /// <summary>
        /// 获取double类型数据
        /// </summary>
        public override double ToDouble()
        {
            // Reads 64 bits and reinterprets them as a double, the reverse of the Double branch in
            // SetRawValue.
            long num = System.Runtime.InteropServices.Marshal.ReadInt64(this.address);
            return System.BitConverter.ToDouble(System.BitConverter.GetBytes(num), 0);
        }

        /// <summary>
        /// Stores both arguments as given, without checking them.
        /// </summary>
        public PointerAccessor(IntPtr e, System.Type i)
        {
            this.address = e;
            this.valueType = i;
        }
    }

    private sealed partial class SlotEntry
    {
        /// <summary>
        /// The three fields are only read through getters in this class.
        /// </summary>
        private int offset;

        private int length;

        private byte tag;
        public int GetLength()
        {
            return this.length;
        }

        public int GetOffset()
        {
            return this.offset;
        }

        public byte GetTag()
        {
            return this.tag;
        }
    }

    /// <summary>
    /// Holds a list of SlotEntry records together with begin and finish bounds.
    /// </summary>
    private sealed class EntryRange
    {
        private System.Collections.Generic.List<SlotEntry> entries = new System.Collections.Generic.List<SlotEntry>();
        private int begin;
        private int finish;
        /// <summary>
        /// Orders by finish ascending, then by begin descending, and a null argument sorts first.
        /// For [2,10] against [5,10] the finishes tie, and 5.CompareTo(2) is 1, so [5,10] sorts
        /// before [2,10].
        /// </summary>
        public int CompareRange(EntryRange e)
        {
            if (e == null)
            {
                return 1;
            }
            int i = finish.CompareTo(e.GetFinish());
            if (i != 0)
            {
                return i;
            }
            int topw = e.GetBegin();
            return topw.CompareTo(begin);
        }
        /// <summary>
        /// Appends a new entry built from the three values, with no check for duplicates.
        /// </summary>
        public void AddEntry(byte e, int i, int k)
        {
            entries.Add(new SlotEntry(e, i, k));
        }
        public int GetBegin()
        {
            return this.begin;
        }
        public int GetFinish()
        {
            return this.finish;
        }

        /// <summary>
        /// Returns the live list, so callers' changes show up in this range.
        /// </summary>
        public System.Collections.Generic.List<SlotEntry> GetEntries()
        {
            return this.entries;
        }
    }
    /// <summary>
    /// Treats the size of a ContainerBase stored in a field of a target object as this accessor's
    /// value.
    /// </summary>
    private sealed class FieldAccessor2 : ReferenceAccessorBase
    {
        private object target;
        private System.Reflection.FieldInfo field;
        /// <summary>
        /// Reads the field again on every call and returns the size boxed as int. A null field
        /// value or a value that is not a ContainerBase makes the call fail.
        /// </summary>
        public override object GetRawValue()
        {
            System.Reflection.FieldInfo cl = this.field;
            object obj = this.target;
            object obj2 = cl.GetValue(obj);
            Accessors.ContainerBase topwo = ((Accessors.ContainerBase)(obj2));
            return topwo.GetSize();
        }

        /// <summary>
        /// The copy refers to the same field and target, so it reaches the same container.
        /// </summary>
        public override IValueAccessor Copy()
        {
            System.Reflection.FieldInfo cl = this.field;
            return new Accessors.FieldAccessor2(cl, this.target);
        }

        public override void SetRawValue(object e)
        {
            System.Reflection.FieldInfo cl = this.field;
            object obj = cl.GetValue(this.target);
            Accessors.ContainerBase topwo = ((Accessors.ContainerBase)(obj));
            // The argument must be a boxed int, or the unboxing cast throws.
            int cu = (int)e;
            topwo.SetSize(cu);
        }

        public FieldAccessor2(System.Reflection.FieldInfo e, object i)
        {
            FieldAccessor2 cl = this;
            System.Reflection.FieldInfo cm = e;
            cl.field = cm;
            FieldAccessor2 cn = this;
            object typeDefIndex = i;
            cn.target = typeDefIndex;
        }
    }
    private sealed partial class Emitter : Accessors.ContainerBase
    {
        /// <summary>
        /// Holds indexes into entries, not the ranges themselves, so Pop and Peek look the range up
        /// in the list.
        /// </summary>
        private System.Collections.Generic.Stack<int> indexStack;
        private System.Collections.Generic.List<EntryRange> entries;
        public Emitter()
        {
            Emitter cl = this;
            cl.entries = new System.Collections.Generic.List<Accessors.EntryRange>();
            System.Collections.Generic.Stack<int> cm = new System.Collections.Generic.Stack<int>();
            indexStack = cm;
        }
        /// <summary>
        /// Always 0, no matter what SetSize received.
        /// </summary>
        public override int GetSize()
        {
            return 0;
        }

        /// <summary>
        /// Does not store a size; it pushes the index of each range whose finish equals the
        /// argument, in list order. With finishes 5, 3, 5 and an argument of 5, indexes 0 and 2 are
        /// pushed, so Pop returns entries[2] first. Calling it again pushes the same indexes again.
        /// </summary>
        public override void SetSize(int e)
        {
            for (int cm = 0; cm < entries.Count; cm++)
            {
                Accessors.EntryRange topwo = entries[cm];
                int cp = topwo.GetFinish();
                if (cp == e)
                {
                    indexStack.Push(cm);
                }
            }
        }

        /// <summary>
        /// Throws when the stack is empty, so callers can check GetStackCount first.
        /// </summary>
        public Accessors.EntryRange Pop()
        {
            System.Collections.Generic.List<Accessors.EntryRange> cl = this.entries;
            return cl[indexStack.Pop()];
        }
        /// <summary>
        /// 栈的高度
        /// </summary>
        public int GetStackCount()
        {
            return this.indexStack.Count;
        }

        /// <summary>
        /// 获取顶部数据
        /// </summary>
        public Accessors.EntryRange Peek()
        {
            // Same lookup as Pop, but leaves the index on the stack.
            System.Collections.Generic.List<Accessors.EntryRange> cl = this.entries;
            return cl[indexStack.Peek()];
        }
    }
    private sealed partial class UIntPtrAccessor : Accessors.AccessorBase
    {
        /// <summary>
        /// Built from handle by CreateIntPtrAccessor and used for most numeric conversions.
        /// </summary>
        private Accessors.IValueAccessor inner;
        /// <summary>
        /// The pointer-sized value itself, returned as is by ToNativeUInt, ToBoolean, ToPointer2
        /// and GetRawValue.
        /// </summary>
        private UIntPtr handle;

        public override IntPtr GetIntPtr()
        {
            return this.inner.GetIntPtr();
        }


        public override int ToInt322()
        {
            return this.inner.ToInt322();
        }

        public override UIntPtr ToNativeUInt()
        {
            return this.handle;
        }

        public override bool ToBoolean()
        {
            Accessors.UIntPtrAccessor topwo = this;
            // True for any handle other than zero.
            return topwo.handle != System.UIntPtr.Zero;
        }

        public override ulong ToUInt64()
        {
            return this.inner.ToUInt64();
        }

        /// <summary>
        /// Gives the value held in handle as a pointer.
        /// </summary>
        public override unsafe void* ToPointer2()
        {
            ref UIntPtr field_address = ref handle;
            return field_address.ToPointer();
        }

        public override byte ToByte()
        {
            return inner.ToByte();
        }

        public override ushort ToUInt16()
        {
            return inner.ToUInt16();
        }

        public override double ToDouble()
        {
            return inner.ToDouble();
        }

        public override float ToSingle()
        {
            return inner.ToSingle();
        }

        public override void SetRawValue(object e)
        {
            // The argument must be a boxed UIntPtr. Both fields are replaced together so
            // conversions through inner match the new handle.
            handle = ((System.UIntPtr)(e));
            inner = CreateIntPtrAccessor(handle);
        }

        public override long ToInt642()
        {
            return inner.ToInt642();
        }

        public override sbyte ToSByte()
        {
            return inner.ToSByte();
        }

        public override object GetRawValue()
        {
            return handle;
        }

        public override Accessors.IValueAccessor Copy()
        {
            UIntPtr handle = this.handle;
            return new Accessors.UIntPtrAccessor(handle);
        }

        /// <summary>
        /// Picks the integer width from the process's pointer size and keeps the bits. On 64-bit,
        /// 0xFFFFFFFFFFFFFFFF becomes an Int64Accessor of -1; on 32-bit, 0xFFFFFFFF becomes an
        /// Int32Value of -1.
        /// </summary>
        private static Accessors.IValueAccessor CreateIntPtrAccessor(UIntPtr e)
        {
            if (System.IntPtr.Size == 4)
            {
                uint value = e.ToUInt32();
                return new Accessors.Int32Value((int)value);
            }
            ulong value2 = e.ToUInt64();
            return new Accessors.Int64Accessor((long)value2);
        }

        public override uint ToUInt32()
        {
            return inner.ToUInt32();
        }

        public override System.TypeCode GetTypeCode()
        {
            // Reports the inner integer's type code, not a code for UIntPtr.
            return inner.GetTypeCode();
        }

        public override short ToInt16()
        {
            return inner.ToInt16();
        }

        public override object ConvertTo(Type e, bool i)
        {
            return inner.ConvertTo(e, i);
        }
    }
    /// <summary>
    /// 数据类型，此处统一为枚举类型
    /// </summary>
    private sealed partial class EnumAccessor : AccessorBase
    {
        /// <summary>
        /// Integer accessor built from the enum's underlying type, used for every numeric
        /// conversion.
        /// </summary>
        private IValueAccessor inner;
        private Enum enumValue;

        public override object ConvertTo(Type e, bool i)
        {
            return inner.ConvertTo(e, i);
        }

        public override object GetRawValue()
        {
            return enumValue;
        }

        public override ulong ToUInt64()
        {
            return inner.ToUInt64();
        }

        public override sbyte ToSByte()
        {
            return inner.ToSByte();
        }

        public override int ToInt322()
        {
            return inner.ToInt322();
        }

        public override short ToInt16()
        {
            return inner.ToInt16();
        }

        /// <summary>
        /// Null throws ArgumentException, and any other non-enum argument fails at the cast. Both
        /// fields are replaced together.
        /// </summary>
        public override void SetRawValue(object e)
        {
            if (e == null)
            {
                throw new System.ArgumentException();
            }
            Enum topwo = ((Enum)e);
            enumValue = topwo;
            inner = CreateEnumAccessor(this.enumValue);
        }

        public override ushort ToUInt16()
        {
            return inner.ToUInt16();
        }

        public override System.TypeCode GetTypeCode()
        {
            return inner.GetTypeCode();
        }

        public override Accessors.IValueAccessor Copy()
        {
            Enum cl = enumValue;
            return new Accessors.EnumAccessor(cl);
        }
        public override IValueAccessor Resolve()
        {
            return inner.Resolve();
        }

        public override UIntPtr ToNativeUInt()
        {
            // Goes through this object's own ToUInt64 or ToUInt32, both handled by inner, choosing
            // by pointer size.
            if (System.IntPtr.Size != 4)
            {
                ulong value = ToUInt64();
                return new System.UIntPtr(value);
            }
            uint cl = ToUInt32();
            return new System.UIntPtr((ulong)cl);
        }
        public override float ToSingle()
        {
            return inner.ToSingle();
        }

        public override double ToDouble()
        {
            return inner.ToDouble();
        }

        public override byte ToByte()
        {
            return inner.ToByte();
        }
        public override System.IntPtr GetIntPtr()
        {
            long value;
            // On 32-bit the value is read as a signed int and sign-extended to long, so an inner
            // value of -1 gives an IntPtr of -1.
            if (System.IntPtr.Size == 4)
            {
                int num = ToInt322();
                value = (long)num;
            }
            else
            {
                value = ToInt642();
            }
            return new System.IntPtr(value);
        }

        public override long ToInt642()
        {
            return inner.ToInt642();
        }
        public override System.Type GetValueType()
        {
            // Returns the enum's own type, while GetTypeCode reports the inner integer's code.
            return enumValue.GetType();
        }

        private static Accessors.IValueAccessor CreateEnumAccessor(Enum e)
        {
            // Enum.GetTypeCode gives the underlying integral type, which decides between a 32-bit
            // and a 64-bit inner accessor.
            TypeCode typeCode = e.GetTypeCode();
            switch (typeCode)
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                    return new Accessors.Int32Value(System.Convert.ToInt32(e));
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                    // Unsigned values up to 32 bits keep their bits, so a uint-based value of
                    // 4294967295 is held as -1.
                    return new Accessors.Int32Value((int)System.Convert.ToUInt32(e));
                case TypeCode.Int64:
                    return new Accessors.Int64Accessor(System.Convert.ToInt64(e));
                case TypeCode.UInt64:
                    // The UInt64 bits are kept, so 18446744073709551615 is held as -1.
                    return new Accessors.Int64Accessor((long)System.Convert.ToUInt64(e));
                default:
                    // Any other underlying code leads to InvalidOperationException.
                    throw new System.InvalidOperationException();
            }
        }

        public override uint ToUInt32()
        {
            return inner.ToUInt32();
        }
    }

    private sealed partial class IntPtrAccessor : Accessors.AccessorBase
    {
        public override object ConvertTo(Type e, bool i)
        {
            // Hands type conversion to the accessor that CreateFromPointer built from address.
            return inner.ConvertTo(e, i);
        }

        public override void SetRawValue(object e)
        {
            // The argument must be a boxed IntPtr. Both fields are updated together.
            address = (IntPtr)e;
            inner = CreateFromPointer(address);
        }

        public override Accessors.IValueAccessor Copy()
        {
            // The copy builds its own inner accessor from the same address.
            return new Accessors.IntPtrAccessor(address);
        }

        public override uint ToUInt32()
        {
            return inner.ToUInt32();
        }

        public override System.TypeCode GetTypeCode()
        {
            return inner.GetTypeCode();
        }

        /// <summary>
        /// 构造
        /// </summary>
        public IntPtrAccessor(IntPtr e)
        {
            // Sets inner straight away, so conversion calls work before any SetRawValue.
            address = e;
            inner = CreateFromPointer(address);
        }
    }
}
