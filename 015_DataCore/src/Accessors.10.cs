/*
 * Wraps native-sized integers, enum values and raw unmanaged memory as StackValue accessors, and
 * adds ranked block records with a cursor that searches them by rank. The IntPtr, UIntPtr and enum
 * accessors keep the original value for GetObject, GetNativeType and pointer queries. They also
 * build a 32- or 64-bit integer, chosen by IntPtr.Size, and most numeric conversions are delegated
 * to it. PointerValue reads and writes the memory at its handle on every call, so each read sees
 * the current contents. EntryCollection queues the indexes of blocks whose rank matches, and
 * FieldAccessor2 drives such a cursor through a field of a target object by turning an assigned
 * int into a Search call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class Accessors
{
    private sealed partial class IntPtrAccessor : AccessorBase
    {
        /// <summary>
        /// Numeric conversions like this one go through inner, the integer value built from the
        /// handle in the constructor, not through the handle itself.
        /// </summary>
        public override byte AsByte()
        {
            return inner.AsByte();
        }

        /// <summary>
        /// Builds a fresh accessor from the same handle, which recreates inner rather than sharing
        /// it with this instance.
        /// </summary>
        public override StackValue Clone()
        {
            return new IntPtrAccessor(handle);
        }

        public override long AsInt64()
        {
            return inner.AsInt64();
        }

        /// <summary>
        /// Returns the stored handle directly, so no width conversion through inner happens.
        /// </summary>
        public override IntPtr AsIntPtr()
        {
            return handle;
        }

        public override uint AsUInt32()
        {
            return inner.AsUInt32();
        }

        /// <summary>
        /// Any nonzero handle gives true; IntPtr.Zero gives false.
        /// </summary>
        public override bool AsBoolean()
        {
            return handle != IntPtr.Zero;
        }

        public override ushort AsUInt16()
        {
            return inner.AsUInt16();
        }

        public override object ConvertTo(Type type, bool flag)
        {
            return inner.ConvertTo(type, flag);
        }

        public override short AsInt16()
        {
            return inner.AsInt16();
        }

        public override UIntPtr AsUIntPtr()
        {
            return inner.AsUIntPtr();
        }

        public override float AsSingle()
        {
            return inner.AsSingle();
        }

        public override sbyte AsSByte()
        {
            return inner.AsSByte();
        }

        /// <summary>
        /// Reports IntPtr as the native type even though conversions use the 32- or 64-bit inner
        /// value.
        /// </summary>
        public override Type GetNativeType()
        {
            return typeof(IntPtr);
        }

        public override unsafe void* AsPointer()
        {
            return handle.ToPointer();
        }

        /// <summary>
        /// Returns the handle boxed as IntPtr, not the inner integer.
        /// </summary>
        public override object GetObject()
        {
            return handle;
        }

        public override double AsDouble()
        {
            return inner.AsDouble();
        }

        /// <summary>
        /// Picks the integer width from the process pointer size: on a 4-byte platform the handle
        /// becomes an Int32Value, otherwise an Int64Value. The size check means ToInt32 is only
        /// reached when the handle fits in 32 bits.
        /// </summary>
        private static StackValue CreateFromIntPtr(IntPtr value)
        {
            if (IntPtr.Size == 4)
            {
                return new Int32Value(value.ToInt32());
            }

            return new Int64Value(value.ToInt64());
        }

        /// <summary>
        /// Sets handle first, because CreateFromIntPtr is given the stored handle to build inner.
        /// </summary>
        public IntPtrAccessor(IntPtr value)
        {
            handle = value;
            inner = CreateFromIntPtr(handle);
        }
    }

    private sealed partial class NativeUIntAccessor : AccessorBase
    {
        /// <summary>
        /// Integer view of handle that most conversions delegate to; Assign rebuilds it whenever
        /// handle changes, so the two stay in step.
        /// </summary>
        private StackValue inner;

        /// <summary>
        /// The unsigned native value itself, returned unchanged by GetObject and AsUIntPtr.
        /// </summary>
        private UIntPtr handle;

        public override object GetObject()
        {
            return this.handle;
        }

        public override double AsDouble()
        {
            return this.inner.AsDouble();
        }

        public override byte AsByte()
        {
            return this.inner.AsByte();
        }

        public override int AsInt32()
        {
            return this.inner.AsInt32();
        }

        public override UIntPtr AsUIntPtr()
        {
            return this.handle;
        }

        public override StackValue Clone()
        {
            return new NativeUIntAccessor(this.handle);
        }

        public override uint AsUInt32()
        {
            return this.inner.AsUInt32();
        }

        public override bool AsBoolean()
        {
            return this.handle != UIntPtr.Zero;
        }

        /// <summary>
        /// The casts keep the bits rather than checking the range: with default unchecked
        /// arithmetic, a 32-bit handle of 0xFFFFFFFF becomes Int32Value(-1), and on 64-bit a value
        /// above long.MaxValue becomes negative.
        /// </summary>
        private static StackValue CreateFromUIntPtr(UIntPtr value)
        {
            if (IntPtr.Size == 4)
            {
                return new Int32Value((int)value.ToUInt32());
            }

            return new Int64Value((long)value.ToUInt64());
        }

        public override short AsInt16()
        {
            return this.inner.AsInt16();
        }

        public override sbyte AsSByte()
        {
            return this.inner.AsSByte();
        }

        public override ushort AsUInt16()
        {
            return this.inner.AsUInt16();
        }

        public override ulong AsUInt64()
        {
            return this.inner.AsUInt64();
        }

        /// <summary>
        /// The unboxing cast throws InvalidCastException for anything but a boxed UIntPtr, before
        /// either field changes. On success, inner is rebuilt from the new handle.
        /// </summary>
        public override void Assign(object value)
        {
            this.handle = (UIntPtr)value;
            this.inner = CreateFromUIntPtr(this.handle);
        }

        public override object ConvertTo(Type type, bool flag)
        {
            return this.inner.ConvertTo(type, flag);
        }

        public override unsafe void* AsPointer()
        {
            return this.handle.ToPointer();
        }

        public override long AsInt64()
        {
            return this.inner.AsInt64();
        }

        /// <summary>
        /// The type code comes from inner, not from UIntPtr.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            return this.inner.GetTypeCode();
        }

        public override float AsSingle()
        {
            return this.inner.AsSingle();
        }

        public override IntPtr AsIntPtr()
        {
            return this.inner.AsIntPtr();
        }
    }

    /// <summary>
    /// Keeps the enum value for identity and type reporting, and an integer copy of its underlying
    /// value for numeric conversions.
    /// </summary>
    private sealed class EnumAccessor : AccessorBase
    {
        private StackValue inner;

        private Enum value;

        /// <summary>
        /// A null enum is rejected with ArgumentException; together with the same check in Assign,
        /// this keeps value and inner non-null.
        /// </summary>
        public EnumAccessor(Enum value)
        {
            if (value == null)
            {
                throw new ArgumentException();
            }
            this.value = value;
            this.inner = CreateFromEnum(this.value);
        }

        /// <summary>
        /// Chooses the integer kind from the enum's underlying type: types of up to 32 bits become
        /// Int32Value and 64-bit ones Int64Value. Unsigned values are cast unchecked, so a uint
        /// member of 4294967295 becomes -1 and a ulong above long.MaxValue becomes negative. Any
        /// other type code throws InvalidOperationException.
        /// </summary>
        private static StackValue CreateFromEnum(Enum value)
        {
            switch (value.GetTypeCode())
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                    return new Int32Value(Convert.ToInt32(value));
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                    return new Int32Value((int)Convert.ToUInt32(value));
                case TypeCode.Int64:
                    return new Int64Value(Convert.ToInt64(value));
                case TypeCode.UInt64:
                    return new Int64Value((long)Convert.ToUInt64(value));
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Null throws ArgumentException, and a non-enum object throws InvalidCastException at the
        /// cast; in both cases neither field is changed.
        /// </summary>
        public override void Assign(object value)
        {
            if (value == null)
            {
                throw new ArgumentException();
            }
            this.value = (Enum)value;
            this.inner = CreateFromEnum(this.value);
        }

        public override TypeCode GetTypeCode()
        {
            return this.inner.GetTypeCode();
        }

        /// <summary>
        /// Takes AsInt32 on a 4-byte platform and AsInt64 otherwise, so the value matches the
        /// pointer width before being widened into the IntPtr constructor.
        /// </summary>
        public override IntPtr AsIntPtr()
        {
            long num;
            if (IntPtr.Size == 4)
            {
                num = AsInt32();
            }
            else
            {
                num = AsInt64();
            }
            return new IntPtr(num);
        }

        public override long AsInt64()
        {
            return this.inner.AsInt64();
        }

        public override double AsDouble()
        {
            return this.inner.AsDouble();
        }

        public override short AsInt16()
        {
            return this.inner.AsInt16();
        }

        /// <summary>
        /// Unwrap passes through to inner and drops the enum type, while GetObject and
        /// GetNativeType still report the enum.
        /// </summary>
        public override StackValue Unwrap()
        {
            return this.inner.Unwrap();
        }

        public override ushort AsUInt16()
        {
            return this.inner.AsUInt16();
        }

        public override sbyte AsSByte()
        {
            return this.inner.AsSByte();
        }

        public override object GetObject()
        {
            return this.value;
        }

        public override byte AsByte()
        {
            return this.inner.AsByte();
        }

        public override ulong AsUInt64()
        {
            return this.inner.AsUInt64();
        }

        public override uint AsUInt32()
        {
            return this.inner.AsUInt32();
        }

        public override float AsSingle()
        {
            return this.inner.AsSingle();
        }

        public override object ConvertTo(Type type, bool flag)
        {
            return this.inner.ConvertTo(type, flag);
        }

        /// <summary>
        /// Builds a new accessor, with its own inner, from the same enum value.
        /// </summary>
        public override StackValue Clone()
        {
            return new EnumAccessor(this.value);
        }

        public override Type GetNativeType()
        {
            return this.value.GetType();
        }

        /// <summary>
        /// Uses the same width choice as AsIntPtr, but with the unsigned conversions of inner.
        /// </summary>
        public override UIntPtr AsUIntPtr()
        {
            ulong result;
            if (IntPtr.Size == 4)
            {
                result = this.AsUInt32();
            }
            else
            {
                result = this.AsUInt64();
            }

            return new UIntPtr(result);
        }

        public override int AsInt32()
        {
            return this.inner.AsInt32();
        }
    }

    private sealed partial class PointerValue : ObjectAccessorBase
    {
        /// <summary>
        /// Type of the data at handle; if it is a value type, Assign and GetObject marshal a whole
        /// structure.
        /// </summary>
        private Type valueType;

        /// <summary>
        /// Address of unmanaged memory that every accessor reads or writes at call time; nothing is
        /// cached, and the memory must hold at least as many bytes as each read or write uses.
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// Reads a pointer-sized value at the handle, 4 bytes on a 32-bit process and 8 otherwise;
        /// the 4-byte read is sign-extended into the long.
        /// </summary>
        public override IntPtr AsIntPtr()
        {
            long value;
            if (IntPtr.Size == 4)
            {
                value = Marshal.ReadInt32(this.handle);
            }
            else
            {
                value = Marshal.ReadInt64(this.handle);
            }
            return new IntPtr(value);
        }

        /// <summary>
        /// Reads one byte and reinterprets it as signed, so 0xFF gives -1.
        /// </summary>
        public override sbyte AsSByte()
        {
            return (sbyte)Marshal.ReadByte(this.handle);
        }

        public override ushort AsUInt16()
        {
            return (ushort)Marshal.ReadInt16(this.handle);
        }

        /// <summary>
        /// Reads two bytes as a UTF-16 code unit.
        /// </summary>
        public override char AsChar()
        {
            return (char)Marshal.ReadInt16(this.handle);
        }

        /// <summary>
        /// The copy points at the same memory, so a write through either accessor is seen by both.
        /// </summary>
        public override StackValue Clone()
        {
            return new PointerValue(this.handle, valueType);
        }

        /// <summary>
        /// Reinterprets the 8 bytes at handle as the bits of a double, with no numeric conversion:
        /// the bytes of long 1 give double.Epsilon, not 1.0.
        /// </summary>
        public override double AsDouble()
        {
            long value = Marshal.ReadInt64(this.handle);

            byte[] valueBytes = BitConverter.GetBytes(value);

            int destPosition = 0;

            return BitConverter.ToDouble(valueBytes, destPosition);
        }

        /// <summary>
        /// On a 32-bit process the uint cast zero-extends the 4 bytes, so 0xFFFFFFFF stays
        /// 4294967295 rather than becoming -1.
        /// </summary>
        public override UIntPtr AsUIntPtr()
        {
            long value;
            if (IntPtr.Size == 4)
            {
                value = (uint)Marshal.ReadInt32(this.handle);
            }
            else
            {
                value = Marshal.ReadInt64(this.handle);
            }
            return new UIntPtr((ulong)value);
        }

        public override ulong AsUInt64()
        {
            return (ulong)Marshal.ReadInt64(this.handle);
        }

        /// <summary>
        /// Only value types can be read back: PtrToStructure copies the memory into a new boxed
        /// instance of valueType, while reference types throw InvalidOperationException.
        /// </summary>
        public override object GetObject()
        {
            if (!valueType.IsValueType)
            {
                throw new InvalidOperationException();
            }

            return Marshal.PtrToStructure(this.handle, valueType);
        }

        public override uint AsUInt32()
        {
            return (uint)Marshal.ReadInt32(this.handle);
        }

        public override long AsInt64()
        {
            return Marshal.ReadInt64(this.handle);
        }

        /// <summary>
        /// Reinterprets the 4 bytes at handle as the bits of a float, as AsDouble does with 8
        /// bytes.
        /// </summary>
        public override float AsSingle()
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(this.handle)), 0);
        }

        /// <summary>
        /// Null is rejected first. When valueType is a value type, the whole object is marshaled
        /// into the memory with StructureToPtr, passing false so old contents are not freed.
        /// Otherwise the width written is chosen from the runtime type of value, not from
        /// valueType.
        /// </summary>
        public override void Assign(object value)
        {
            if (value == null)
            {
                throw new ArgumentException();
            }

            if (valueType.IsValueType)
            {
                Marshal.StructureToPtr(value, this.handle, false);

                return;
            }

            TypeCode typeCode = Type.GetTypeCode(value.GetType());

            switch (typeCode)
            {
                case TypeCode.SByte:
                    {
                        // Signed and unsigned types of one width share a write call and the casts
                        // keep the bit pattern, so sbyte -1 is stored as 0xFF and ushort 65535 as
                        // short -1.
                        sbyte sbyteValue = Convert.ToSByte(value);

                        Marshal.WriteByte(this.handle, (byte)(sbyteValue));

                        return;
                    }
                case TypeCode.Byte:
                    {
                        Marshal.WriteByte(this.handle, Convert.ToByte(value));

                        return;
                    }
                case TypeCode.Char:
                    {
                        Marshal.WriteInt16(this.handle, ((char)Convert.ToChar(value)));

                        return;
                    }
                case TypeCode.Int16:
                    {
                        Marshal.WriteInt16(this.handle, Convert.ToInt16(value));

                        return;
                    }
                case TypeCode.UInt16:
                    {
                        Marshal.WriteInt16(this.handle, (short)(Convert.ToUInt16(value)));

                        return;
                    }
                case TypeCode.Int32:
                    {
                        Marshal.WriteInt32(this.handle, Convert.ToInt32(value));

                        return;
                    }
                case TypeCode.UInt32:
                    {
                        Marshal.WriteInt32(this.handle, ((int)(Convert.ToUInt32(value))));

                        return;
                    }
                case TypeCode.Int64:
                    {
                        Marshal.WriteInt64(this.handle, Convert.ToInt64(value));

                        return;
                    }
                case TypeCode.UInt64:
                    {
                        Marshal.WriteInt64(this.handle, ((Int64)(Convert.ToUInt64(value))));

                        return;
                    }
                // Floating-point values are stored as their raw IEEE bits, the inverse of what
                // AsSingle and AsDouble read.
                case TypeCode.Single:
                    {
                        Marshal.WriteInt32(this.handle, BitConverter.ToInt32(BitConverter.GetBytes((float)Convert.ToSingle(value)), 0));

                        return;
                    }
                case TypeCode.Double:
                    {
                        Marshal.WriteInt64(this.handle, BitConverter.ToInt64(BitConverter.GetBytes((double)Convert.ToDouble(value)), 0));

                        return;
                    }
                // Boolean, Decimal, String and any other type code not listed have no write and
                // throw ArgumentException.
                default:
                    {
                        throw new ArgumentException();
                    }
            }
        }

        /// <summary>
        /// Reports System.Reflection.Pointer as the native type, whatever valueType is.
        /// </summary>
        public override Type GetNativeType()
        {
            return typeof(Pointer);
        }

        public override short AsInt16()
        {
            return Marshal.ReadInt16(this.handle);
        }

        public override int AsInt32()
        {
            return Marshal.ReadInt32(this.handle);
        }

        public override byte AsByte()
        {
            return Marshal.ReadByte(this.handle);
        }

        /// <summary>
        /// Returns TypeCode.Empty rather than a code derived from valueType.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Empty;
        }
    }

    private sealed partial class ExceptionContext
    {
        /// <summary>
        /// Range start and end plus a flag byte; none of the members here changes them.
        /// </summary>
        private int start;

        private int end;

        private byte flag;

        public byte GetFlag()
        {
            return this.flag;
        }

        public int GetEnd()
        {
            return this.end;
        }

        public int GetStart()
        {
            return this.start;
        }
    }

    private sealed class ILBlock
    {
        /// <summary>
        /// Exception ranges attached to the block. AddEdge appends them in call order, and GetEdges
        /// returns the list itself, so callers can change it.
        /// </summary>
        private List<ExceptionContext> edges;

        /// <summary>
        /// Secondary sort key in CompareRank, used only when ranks are equal.
        /// </summary>
        private int order;

        private int rank;

        public int GetRank()
        {
            return this.rank;
        }

        /// <summary>
        /// Orders by rank ascending, then by order descending. With equal ranks, this.order 2 and
        /// other.order 5 give 5.CompareTo(2) = 1, so the block with the higher order sorts first. A
        /// null other gives 1, so any block compares greater than null.
        /// </summary>
        public int CompareRank(ILBlock other)
        {
            int num;
            if (other == null)
            {
                return 1;
            }
            num = this.rank.CompareTo(other.GetRank());
            if (num == 0)
            {
                int otherOrder = other.GetOrder();
                num = otherOrder.CompareTo(this.order);
            }
            return num;
        }

        public List<ExceptionContext> GetEdges()
        {
            return this.edges;
        }

        public int GetOrder()
        {
            return this.order;
        }

        public void AddEdge(byte flag, int start, int end)
        {
            this.edges.Add(new ExceptionContext(flag, start, end));
        }
    }

    /// <summary>
    /// Exposes a cursor stored in a field of target as a StackValue: reading yields the cursor's
    /// count, and assigning an int runs a search.
    /// </summary>
    private sealed class FieldAccessor2 : ObjectAccessorBase
    {
        private object target;

        private FieldInfo field;

        public FieldAccessor2(FieldInfo field, object target)
        {
            this.field = field;
            this.target = target;
        }

        public override object GetObject()
        {
            // The field is read on every call, so a replaced cursor is picked up. The cast throws
            // InvalidCastException if the field holds anything other than an ISearchCursor.
            ISearchCursor cursor = (ISearchCursor)this.field.GetValue(this.target);

            return cursor.GetCount();
        }

        /// <summary>
        /// Shares the same field and target, so both accessors drive the same cursor.
        /// </summary>
        public override StackValue Clone()
        {
            return new FieldAccessor2(this.field, this.target);
        }

        public override void Assign(object value)
        {
            ISearchCursor cursor = (ISearchCursor)this.field.GetValue(this.target);

            // Value must be a boxed int: the unboxing cast throws InvalidCastException for other
            // types, including a boxed long.
            cursor.Search((int)value);
        }
    }

    private sealed partial class EntryCollection : ISearchCursor
    {
        /// <summary>
        /// Indexes into items, not the blocks themselves, queued by Search. Nothing here clears the
        /// stack, so the results of successive searches pile up.
        /// </summary>
        private Stack<int> pending;

        private List<ILBlock> items;

        /// <summary>
        /// Pushes the index of every block with the given rank in ascending order, so PopNode
        /// returns the last match first. With ranks [3,1,3], Search(3) pushes 0 then 2, and the
        /// first pop returns items[2]; with no match, nothing is pushed.
        /// </summary>
        public override void Search(int rank)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].GetRank() == rank)
                {
                    pending.Push(i);
                }
            }
        }

        /// <summary>
        /// Stack.Peek and Stack.Pop throw InvalidOperationException when nothing is pending, so
        /// check GetPendingCount first.
        /// </summary>
        public ILBlock PeekNode()
        {
            return items[pending.Peek()];
        }

        public int GetPendingCount()
        {
            return pending.Count;
        }

        public ILBlock PopNode()
        {
            return items[pending.Pop()];
        }

        /// <summary>
        /// Returns 0 whatever is pending; the number of queued indexes comes from GetPendingCount.
        /// </summary>
        public override int GetCount()
        {
            return 0;
        }
    }
}
