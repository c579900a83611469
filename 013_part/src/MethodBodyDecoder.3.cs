/*
 * Wraps runtime values behind the common StackValue interface so callers can read them as any
 * numeric width, a pointer or a boolean. Pointer-sized and enum wrappers keep the original value
 * for GetRawValue and an IntValue or LongValue built from it, and send most numeric conversions to
 * that inner value. PointerAccessor2 instead reads and writes unmanaged memory at a fixed address
 * each time it is called. ContextState, BlockNode and BlockSource hold tagged index ranges grouped
 * into ranked nodes, and FieldAccessor2 lets a field holding a Cursor be read and set as if it
 * were an int value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class MethodBodyDecoder
{
    private sealed partial class MethodAccessor : AccessorBase
    {
        /// <summary>
        /// Keeps the given method for this accessor.
        /// </summary>
        public MethodAccessor(MethodBase method)
        {
            this.method = method;
        }
    }

    private sealed partial class IntPtrAccessor : AccessorBase
    {
        /// <summary>
        /// Integer view of the pointer, sized to the platform; set together with the pointer in
        /// SetRawValue, so the two always agree after that call.
        /// </summary>
        private StackValue inner;
        private IntPtr pointer;

        public override ulong ToUInt64() => inner.ToUInt64();

        public override object ConvertTo(Type type, bool flag) => inner.ConvertTo(type, flag);

        public override ushort ToUInt16() => inner.ToUInt16();

        public override byte ToByte() => inner.ToByte();

        public override Type GetValueType() => typeof(IntPtr);

        public override double ToDouble() => inner.ToDouble();

        public override int ToInt322() => inner.ToInt322();

        public override uint ToUInt32() => inner.ToUInt32();

        /// <summary>
        /// Returns the address itself rather than going through the inner integer value.
        /// </summary>
        public override unsafe void* ToPointer2() => pointer.ToPointer();

        /// <summary>
        /// Throws InvalidCastException if the value is not a boxed IntPtr, and neither field
        /// changes in that case.
        /// </summary>
        public override void SetRawValue(object value)
        {
            pointer = (IntPtr)value;
            inner = FromIntPtr(pointer);
        }

        /// <summary>
        /// Picks the integer width from IntPtr.Size, so on a 32-bit process the value is held as an
        /// IntValue and on a 64-bit one as a LongValue.
        /// </summary>
        private static StackValue FromIntPtr(IntPtr value)
        {
            if (IntPtr.Size == 4)
                return new IntValue(value.ToInt32());
            return new LongValue(value.ToInt64());
        }

        public override short ToInt16() => inner.ToInt16();

        public override StackValue CopyValue() => new IntPtrAccessor(pointer);

        public override long ToInt642() => inner.ToInt642();

        public override sbyte ToSByte() => inner.ToSByte();

        /// <summary>
        /// Tested on the pointer directly: any non-zero address is true.
        /// </summary>
        public override bool ToBoolean() => pointer != IntPtr.Zero;

        public override float ToSingle() => inner.ToSingle();

        public override TypeCode GetTypeCode() => inner.GetTypeCode();

        public override UIntPtr ToUIntPtr() => inner.ToUIntPtr();

        public override object GetRawValue() => pointer;

        /// <summary>
        /// Returned as stored; the inner value is not involved.
        /// </summary>
        public override IntPtr ToIntPtr() => pointer;
    }

    private sealed partial class UIntPtrAccessor : AccessorBase
    {
        /// <summary>
        /// Integer view of the unsigned pointer, built by FromUIntPtr whenever the pointer is set.
        /// </summary>
        private StackValue inner;
        private UIntPtr pointer;

        public override UIntPtr ToUIntPtr() => pointer;

        public override unsafe void* ToPointer2() => pointer.ToPointer();

        public override sbyte ToSByte() => inner.ToSByte();

        public override short ToInt16() => inner.ToInt16();

        public override ulong ToUInt64() => inner.ToUInt64();

        public override double ToDouble() => inner.ToDouble();

        public override byte ToByte() => inner.ToByte();

        public override float ToSingle() => inner.ToSingle();

        public override object GetRawValue() => pointer;

        public override bool ToBoolean() => pointer != UIntPtr.Zero;

        /// <summary>
        /// The cast throws InvalidCastException unless the value is a boxed UIntPtr.
        /// </summary>
        public override void SetRawValue(object value)
        {
            pointer = (UIntPtr)value;
            inner = FromUIntPtr(pointer);
        }

        public override ushort ToUInt16() => inner.ToUInt16();

        public override int ToInt322() => inner.ToInt322();

        /// <summary>
        /// Goes through the inner signed value, so a 32-bit pointer of 0xFFFFFFFF comes back as an
        /// IntPtr of -1.
        /// </summary>
        public override IntPtr ToIntPtr() => inner.ToIntPtr();

        public override StackValue CopyValue() => new UIntPtrAccessor(pointer);

        public override long ToInt642() => inner.ToInt642();

        public override uint ToUInt32() => inner.ToUInt32();

        /// <summary>
        /// The cast to a signed type keeps the bits: on 32-bit, 4294967295 becomes IntValue(-1); on
        /// 64-bit, values above long.MaxValue become negative LongValues.
        /// </summary>
        private static StackValue FromUIntPtr(UIntPtr value)
        {
            if (IntPtr.Size == 4)
                return new IntValue((int)value.ToUInt32());
            return new LongValue((long)value.ToUInt64());
        }

        public override Type GetValueType() => typeof(UIntPtr);

        public override TypeCode GetTypeCode() => inner.GetTypeCode();

        public override object ConvertTo(Type type, bool flag) => inner.ConvertTo(type, flag);
    }

    private sealed partial class EnumAccessor : AccessorBase
    {
        /// <summary>
        /// Integer form of the enum as chosen by FromEnum from its underlying type.
        /// </summary>
        private StackValue inner;
        /// <summary>
        /// The enum as given, kept so GetRawValue and GetValueType report the enum type and not its
        /// underlying integer.
        /// </summary>
        private Enum enumValue;

        /// <summary>
        /// Takes 32 or 64 bits to match the pointer size; on 32-bit the int is sign-extended, so -1
        /// gives an IntPtr of -1.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            long value;
            if (IntPtr.Size == 4)
            {
                value = ToInt322();
            }
            else
            {
                value = ToInt642();
            }

            return new IntPtr(value);
        }

        /// <summary>
        /// Chooses the stack width by the enum's underlying type: types up to 32 bits become
        /// IntValue, 64-bit ones LongValue. Unsigned values keep their bits, so a uint enum of
        /// 4294967295 becomes IntValue(-1). Any other type code throws InvalidOperationException.
        /// </summary>
        private static StackValue FromEnum(Enum value)
        {
            switch (value.GetTypeCode())
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                    return new IntValue(Convert.ToInt32(value));
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                    return new IntValue((int)Convert.ToUInt32(value));
                case TypeCode.Int64:
                    return new LongValue(Convert.ToInt64(value));
                case TypeCode.UInt64:
                    return new LongValue((long)Convert.ToUInt64(value));
            }
            throw new InvalidOperationException();
        }

        public override byte ToByte() => inner.ToByte();

        public override float ToSingle() => inner.ToSingle();

        public override uint ToUInt32() => inner.ToUInt32();

        public override sbyte ToSByte() => inner.ToSByte();

        public override Type GetValueType() => enumValue.GetType();

        /// <summary>
        /// Null is rejected with ArgumentException; a non-enum value fails the cast with
        /// InvalidCastException.
        /// </summary>
        public override void SetRawValue(object value)
        {
            if (value == null)
            {
                throw new ArgumentException();
            }

            enumValue = (Enum)value;
            inner = FromEnum(enumValue);
        }

        public override TypeCode GetTypeCode() => inner.GetTypeCode();

        public override double ToDouble() => inner.ToDouble();

        /// <summary>
        /// Unsigned counterpart of ToIntPtr: on 32-bit the value is read through ToUInt32, so -1
        /// stored as an int yields a UIntPtr of 4294967295.
        /// </summary>
        public override UIntPtr ToUIntPtr()
        {
            ulong value;
            if (IntPtr.Size == 4)
            {
                value = ToUInt32();
            }
            else
            {
                value = ToUInt64();
            }

            return new UIntPtr(value);
        }

        public override int ToInt322() => inner.ToInt322();

        public override StackValue CopyValue() => new EnumAccessor(enumValue);

        public override object GetRawValue() => enumValue;

        public override ushort ToUInt16() => inner.ToUInt16();

        public override long ToInt642() => inner.ToInt642();

        public override object ConvertTo(Type type, bool flag) => inner.ConvertTo(type, flag);

        public override StackValue ToUnsigned() => inner.ToUnsigned();

        public override short ToInt16() => inner.ToInt16();

        public override ulong ToUInt64() => inner.ToUInt64();
    }

    private sealed partial class PointerAccessor2 : MemoryAccessor
    {
        /// <summary>
        /// Type of the data stored at the address; SetRawValue and GetRawValue treat value types as
        /// whole structures.
        /// </summary>
        private Type type;
        /// <summary>
        /// Unmanaged location that every read and write goes to; nothing is cached, so each call
        /// sees the memory's current contents.
        /// </summary>
        private IntPtr address;

        public override sbyte ToSByte() => (sbyte)Marshal.ReadByte(address);

        public override int ToInt322() => Marshal.ReadInt32(address);

        /// <summary>
        /// On 32-bit the read int is cast to uint first, so it is zero-extended: bytes FF FF FF FF
        /// give 4294967295, not a negative number.
        /// </summary>
        public override UIntPtr ToUIntPtr()
        {
            long value;
            if (IntPtr.Size != 4)
            {
                value = Marshal.ReadInt64(address);
            }
            else
            {
                value = (uint)Marshal.ReadInt32(address);
            }

            return new UIntPtr((ulong)value);
        }

        /// <summary>
        /// Unlike ToUIntPtr, the 32-bit read is sign-extended, so bytes FF FF FF FF give an IntPtr
        /// of -1.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            long value;
            if (IntPtr.Size != 4)
            {
                value = Marshal.ReadInt64(address);
            }
            else
            {
                value = Marshal.ReadInt32(address);
            }

            return new IntPtr(value);
        }

        public override char ToChar() => (char)Marshal.ReadInt16(address);

        /// <summary>
        /// When the pointee type is a value type, the whole value is copied with StructureToPtr
        /// without freeing old contents. Otherwise the value's own type code picks the write width,
        /// with unsigned and floating values written by their bit patterns; other codes, such as
        /// String or Boolean, throw ArgumentException.
        /// </summary>
        public override void SetRawValue(object value)
        {
            if (value == null)
            {
                throw new ArgumentException();
            }

            if (type.IsValueType)
            {
                Marshal.StructureToPtr(value, address, false);
                return;
            }

            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Char:
                    Marshal.WriteInt16(address, Convert.ToChar(value));
                    return;
                case TypeCode.SByte:
                    Marshal.WriteByte(address, (byte)Convert.ToSByte(value));
                    return;
                case TypeCode.Byte:
                    Marshal.WriteByte(address, Convert.ToByte(value));
                    return;
                case TypeCode.Int16:
                    Marshal.WriteInt16(address, Convert.ToInt16(value));
                    return;
                case TypeCode.UInt16:
                    Marshal.WriteInt16(address, (short)Convert.ToUInt16(value));
                    return;
                case TypeCode.Int32:
                    Marshal.WriteInt32(address, Convert.ToInt32(value));
                    return;
                case TypeCode.UInt32:
                    Marshal.WriteInt32(address, (int)Convert.ToUInt32(value));
                    return;
                case TypeCode.Int64:
                    Marshal.WriteInt64(address, Convert.ToInt64(value));
                    return;
                case TypeCode.UInt64:
                    Marshal.WriteInt64(address, (long)Convert.ToUInt64(value));
                    return;
                case TypeCode.Single:
                    // The float's four bytes are written unchanged as an int, so ToSingle reads
                    // back the same value.
                    Marshal.WriteInt32(address, BitConverter.ToInt32(BitConverter.GetBytes(Convert.ToSingle(value)), 0));
                    return;
                case TypeCode.Double:
                    Marshal.WriteInt64(address, BitConverter.ToInt64(BitConverter.GetBytes(Convert.ToDouble(value)), 0));
                    return;
            }
            throw new ArgumentException();
        }

        public override StackValue CopyValue() => new PointerAccessor2(address, type);

        /// <summary>
        /// Empty because the width depends on which accessor the caller picks, not on a stored type
        /// code.
        /// </summary>
        public override TypeCode GetTypeCode() => TypeCode.Empty;

        public override ulong ToUInt64() => (ulong)Marshal.ReadInt64(address);

        public override byte ToByte() => Marshal.ReadByte(address);

        public override long ToInt642() => Marshal.ReadInt64(address);

        public override ushort ToUInt16() => (ushort)Marshal.ReadInt16(address);

        public override short ToInt16() => Marshal.ReadInt16(address);

        public override uint ToUInt32() => (uint)Marshal.ReadInt32(address);

        /// <summary>
        /// Only value-type pointees can be rebuilt as objects from raw memory; any other type
        /// throws InvalidOperationException.
        /// </summary>
        public override object GetRawValue()
        {
            if (type.IsValueType)
            {
                return Marshal.PtrToStructure(address, type);
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Reinterprets the four bytes read as an int as a float, matching how SetRawValue writes a
        /// Single.
        /// </summary>
        public override float ToSingle()
            => BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(address)), 0);

        public override double ToDouble()
            => BitConverter.ToDouble(BitConverter.GetBytes(Marshal.ReadInt64(address)), 0);
    }

    /// <summary>
    /// An index range from StartIndex to EndIndex labelled by a one-byte tag; fields are set once
    /// in the constructor.
    /// </summary>
    private sealed class ContextState
    {
        private int startIndex;
        private int endIndex;
        private byte tag;

        public int EndIndex() => endIndex;

        public byte Tag() => tag;

        public int StartIndex() => startIndex;

        public ContextState(byte tag, int startIndex, int endIndex)
        {
            this.tag = tag;
            this.startIndex = startIndex;
            this.endIndex = endIndex;
        }
    }

    /// <summary>
    /// Groups ContextState entries under a key and a rank; BlockSource searches nodes by rank.
    /// </summary>
    private sealed class BlockNode
    {
        private int key;
        private List<ContextState> entries;
        private int rank;

        public int GetRank() => rank;

        public List<ContextState> GetEntries() => entries;

        public void Add(byte tag, int startIndex, int endIndex)
        {
            entries.Add(new ContextState(tag, startIndex, endIndex));
        }

        /// <summary>
        /// Orders by rank ascending, then by key descending, because the key comparison is called
        /// on the other node; a null other sorts before this node. For example, ranks 1 and 2 give
        /// -1, while equal ranks with keys 5 and 3 give -1 for the node keyed 5.
        /// </summary>
        public int CompareWith(BlockNode other)
        {
            if (other == null)
            {
                return 1;
            }

            int result = rank.CompareTo(other.GetRank());
            if (result != 0)
            {
                return result;
            }

            return other.GetKey().CompareTo(key);
        }

        public int GetKey() => key;
    }

    /// <summary>
    /// Exposes a Cursor held in a field of the target object: writing an int moves the cursor, and
    /// reading gives its size.
    /// </summary>
    private sealed class FieldAccessor2 : MemoryAccessor
    {
        private object target;
        private FieldInfo field;

        /// <summary>
        /// Reported as int, matching the int that SetRawValue casts to and GetSize returns.
        /// </summary>
        public override Type GetValueType() => typeof(int);

        /// <summary>
        /// Reads the field each time, so the cursor currently in the field is the one updated; a
        /// value that is not a boxed int fails the cast.
        /// </summary>
        public override void SetRawValue(object value)
        {
            Cursor cursor = (Cursor)field.GetValue(target);
            cursor.SetCursor((int)value);
        }

        public override object GetRawValue() => ((Cursor)field.GetValue(target)).GetSize();

        public override StackValue CopyValue() => new FieldAccessor2(field, target);

        public FieldAccessor2(FieldInfo field, object target)
        {
            this.field = field;
            this.target = target;
        }
    }

    private sealed partial class BlockSource : Cursor
    {
        /// <summary>
        /// Indices into slots pushed by SetCursor; PopSlot and PeekSlot read from the top.
        /// </summary>
        private Stack<int> indexStack;
        private List<BlockNode> slots;

        public override int GetSize() => 0;

        /// <summary>
        /// Pushes the index of every slot whose rank equals the value, in ascending order, so the
        /// highest matching index is popped first. A value matching no rank leaves the stack
        /// unchanged.
        /// </summary>
        public override void SetCursor(int value)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i].GetRank() == value)
                {
                    indexStack.Push(i);
                }
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when the stack is empty; Depth can be checked first.
        /// </summary>
        public BlockNode PopSlot() => slots[indexStack.Pop()];

        public BlockNode PeekSlot() => slots[indexStack.Peek()];

        public int Depth() => indexStack.Count;
    }
}
