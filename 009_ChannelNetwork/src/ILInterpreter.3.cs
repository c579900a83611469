/*
 * Wraps values for an interpreter's evaluation stack and keeps records of exception handlers.
 * NativeSizedValue, EnumAccessor and MarshalAccessor answer numeric conversions: the first two
 * pass them to an Int32Value or Int64Value made from their raw value, and MarshalAccessor reads
 * and writes memory at an address through Marshal. FieldAccessor turns raw get and set into calls
 * on an IIndexSource stored in a reflected field. ExceptionFrame and ExceptionHandler record
 * handler entries with a priority and a sequence. Emitter lists handlers and keeps a stack of list
 * indices: SetPosition pushes indices, and PopGroup and PeekGroup map them back to handlers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Zaldato.DataModel;
using System.Reflection;
using System.Collections;

public partial class ILInterpreter
{
    private sealed partial class NativeSizedValue : ValueAccessorBase
    {
        /// <summary>
        /// NativeSizedValue has two views of one value: pointer, the raw UIntPtr, and source, a
        /// numeric accessor made from it. Most conversions pass to source, so source must change
        /// whenever pointer does, as SetRawValue ensures.
        /// </summary>
        public override byte ToByte()
        {
            return source.ToByte();
        }

        public override float ToSingle()
        {
            return source.ToSingle();
        }

        public override uint ToUInt32()
        {
            return source.ToUInt32();
        }

        public override int ToInt322()
        {
            return source.ToInt322();
        }

        public override ushort ToUInt16()
        {
            return source.ToUInt16();
        }

        public override IntPtr ToIntPtr()
        {
            return source.ToIntPtr();
        }

        public override TypeCode GetTypeCode()
        {
            return source.GetTypeCode();
        }

        /// <summary>
        /// Copy passes only pointer to the constructor, so the new wrapper holds the same
        /// native-sized value.
        /// </summary>
        public override StackValue Copy()
        {
            return new NativeSizedValue(pointer);
        }

        public override unsafe void* ToPointer2()
        {
            return pointer.ToPointer();
        }

        /// <summary>
        /// The width follows IntPtr.Size. In a 4-byte process the value goes through ToUInt32 and a
        /// cast to int, so 0x80000000 is stored as -2147483648 in an Int32Value. Otherwise ToUInt64
        /// is cast to long for an Int64Value.
        /// </summary>
        private static StackValue CreateAccessor(UIntPtr value)
        {
            if (IntPtr.Size == 4)
            {
                return new Int32Value((int)value.ToUInt32());
            }
            return new Int64Value((long)value.ToUInt64());
        }

        public override sbyte ToSByte()
        {
            return source.ToSByte();
        }

        public override object ConvertTo(Type type, bool flag)
        {
            return source.ConvertTo(type, flag);
        }

        public override UIntPtr ToUIntPtr()
        {
            return pointer;
        }

        public override short ToInt16()
        {
            return source.ToInt16();
        }

        public override double ToDouble()
        {
            return source.ToDouble();
        }

        public override long ToInt642()
        {
            return source.ToInt642();
        }

        /// <summary>
        /// Truth is tested on pointer directly, not through source, so any nonzero value is true.
        /// </summary>
        public override bool ToBoolean()
        {
            return pointer != UIntPtr.Zero;
        }

        public override ulong ToUInt64()
        {
            return source.ToUInt64();
        }

        /// <summary>
        /// Returns the boxed UIntPtr, the same form SetRawValue expects. Unboxing any other type
        /// there throws InvalidCastException.
        /// </summary>
        public override object GetRawValue()
        {
            return pointer;
        }

        public override void SetRawValue(object value)
        {
            pointer = (UIntPtr)value;
            // source is rebuilt right after pointer so that the conversions that pass to it see
            // the new value.
            source = CreateAccessor(pointer);
        }
    }

    /// <summary>
    /// EnumAccessor keeps the boxed enum for its type and raw value, and a numeric accessor for
    /// arithmetic. GetValueType reports the enum type, while GetTypeCode reports the code of the
    /// numeric accessor.
    /// </summary>
    private sealed class EnumAccessor : ValueAccessorBase
    {
        private StackValue accessor;
        private Enum enumValue;

        public override long ToInt642()
        {
            return accessor.ToInt642();
        }

        /// <summary>
        /// Goes through this object's own ToUInt32 or ToUInt64, which pass to accessor. In a 4-byte
        /// process only the 32-bit view is used.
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

        public override byte ToByte()
        {
            return accessor.ToByte();
        }

        public override Type GetValueType()
        {
            return enumValue.GetType();
        }

        /// <summary>
        /// Null is rejected before the cast. A non-Enum object throws InvalidCastException at the
        /// cast. accessor is made again from the new enum so the conversion methods stay in step
        /// with it.
        /// </summary>
        public override void SetRawValue(object value)
        {
            if (value == null)
            {
                throw new ArgumentException();
            }
            enumValue = (Enum)value;
            accessor = CreateNumericAccessor(enumValue);
        }

        /// <summary>
        /// The copy wraps the same boxed enum and makes its own numeric accessor from it.
        /// </summary>
        public override StackValue Copy()
        {
            return new EnumAccessor(enumValue);
        }

        public override sbyte ToSByte()
        {
            return accessor.ToSByte();
        }

        public override object GetRawValue()
        {
            return enumValue;
        }

        /// <summary>
        /// Resolve is passed to the numeric accessor rather than answered from enumValue.
        /// </summary>
        public override StackValue Resolve()
        {
            return accessor.Resolve();
        }

        public override IntPtr ToIntPtr()
        {
            long value;
            if (IntPtr.Size != 4)
            {
                value = ToInt642();
            }
            else
            {
                value = ToInt322();
            }
            return new IntPtr(value);
        }

        /// <summary>
        /// Enums whose underlying type is 32 bits or smaller become Int32Value, and 64-bit ones
        /// become Int64Value. Unsigned values are reinterpreted by the cast: a UInt32 enum of
        /// 4294967295 becomes -1, while a Byte enum of 200 stays 200. Any other type code throws
        /// InvalidOperationException.
        /// </summary>
        private static StackValue CreateNumericAccessor(Enum value)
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

        public override object ConvertTo(Type type, bool flag)
        {
            return accessor.ConvertTo(type, flag);
        }

        public override short ToInt16()
        {
            return accessor.ToInt16();
        }

        public override double ToDouble()
        {
            return accessor.ToDouble();
        }

        public override TypeCode GetTypeCode()
        {
            return accessor.GetTypeCode();
        }

        public override int ToInt322()
        {
            return accessor.ToInt322();
        }

        public override float ToSingle()
        {
            return accessor.ToSingle();
        }

        public override ulong ToUInt64()
        {
            return accessor.ToUInt64();
        }

        public override uint ToUInt32()
        {
            return accessor.ToUInt32();
        }

        public override ushort ToUInt16()
        {
            return accessor.ToUInt16();
        }
    }

    /// <summary>
    /// MarshalAccessor reads and writes straight at address on each call, with nothing buffered.
    /// Each method reads only as many bytes as its own result type needs, so address must have at
    /// least that many.
    /// </summary>
    private sealed class MarshalAccessor : ReflectionAccessorBase
    {
        private Type valueType;
        private IntPtr address;

        public override long ToInt642()
        {
            return Marshal.ReadInt64(address);
        }

        public override ulong ToUInt64()
        {
            return (ulong)Marshal.ReadInt64(address);
        }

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

        public override float ToSingle()
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(address)), 0);
        }

        public override uint ToUInt32()
        {
            return (uint)Marshal.ReadInt32(address);
        }

        /// <summary>
        /// Only value types are turned into an object through PtrToStructure. If valueType is a
        /// reference type, InvalidOperationException is thrown.
        /// </summary>
        public override object GetRawValue()
        {
            if (!valueType.IsValueType)
            {
                throw new InvalidOperationException();
            }
            return Marshal.PtrToStructure(address, valueType);
        }

        public override char ToChar()
        {
            return (char)Marshal.ReadInt16(address);
        }

        public override int ToInt322()
        {
            return Marshal.ReadInt32(address);
        }

        /// <summary>
        /// One byte is reinterpreted as signed, so 0xFF reads as -1.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)Marshal.ReadByte(address);
        }

        public override double ToDouble()
        {
            return BitConverter.ToDouble(BitConverter.GetBytes(Marshal.ReadInt64(address)), 0);
        }

        public override UIntPtr ToUIntPtr()
        {
            long value;
            if (IntPtr.Size != 4)
            {
                value = Marshal.ReadInt64(address);
            }
            else
            {
                // The cast to uint before widening zero-extends the value. A stored 0xFFFFFFFF,
                // which reads as -1, becomes 4294967295 rather than a 64-bit all-ones value.
                value = (uint)Marshal.ReadInt32(address);
            }
            return new UIntPtr((ulong)value);
        }

        /// <summary>
        /// Reports TypeCode.Empty whatever the memory holds.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Empty;
        }

        /// <summary>
        /// For a value-type valueType the whole structure is written by StructureToPtr with
        /// fDeleteOld false, so old contents at address are not freed first. Otherwise the runtime
        /// type of value sets the width: a boxed short writes 2 bytes, and a float writes its
        /// 4-byte bit pattern. Other types, such as strings, throw ArgumentException.
        /// </summary>
        public override void SetRawValue(object value)
        {
            if (value == null)
            {
                throw new ArgumentException();
            }
            if (valueType.IsValueType)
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
                    Marshal.WriteInt32(address, BitConverter.ToInt32(BitConverter.GetBytes(Convert.ToSingle(value)), 0));
                    return;
                case TypeCode.Double:
                    Marshal.WriteInt64(address, BitConverter.ToInt64(BitConverter.GetBytes(Convert.ToDouble(value)), 0));
                    return;
                default:
                    throw new ArgumentException();
            }
        }

        public override ushort ToUInt16()
        {
            return (ushort)Marshal.ReadInt16(address);
        }

        public override short ToInt16()
        {
            return Marshal.ReadInt16(address);
        }

        /// <summary>
        /// The copy keeps the same address, so writes through either object are seen by both.
        /// </summary>
        public override StackValue Copy()
        {
            return new MarshalAccessor(address, valueType);
        }

        public override byte ToByte()
        {
            return Marshal.ReadByte(address);
        }

        public MarshalAccessor(IntPtr address, Type valueType)
        {
            this.address = address;
            this.valueType = valueType;
        }
    }

    /// <summary>
    /// ExceptionFrame is an unchanging record. Its constructor takes kind, length, offset in a
    /// different order from the field declarations, so callers must keep to that order.
    /// </summary>
    private sealed class ExceptionFrame
    {
        private int offset;
        private int length;
        private byte kind;

        public int GetOffset()
        {
            return offset;
        }

        public int GetLength()
        {
            return length;
        }

        public byte GetKind()
        {
            return kind;
        }

        public ExceptionFrame(byte kind, int length, int offset)
        {
            this.kind = kind;
            this.length = length;
            this.offset = offset;
        }
    }

    private sealed class ExceptionHandler
    {
        private int sequence;
        private List<ExceptionFrame> entries;
        private int priority;

        public int GetSequence()
        {
            return sequence;
        }

        /// <summary>
        /// Frames are appended in call order.
        /// </summary>
        public void AddEntry(byte kind, int length, int offset)
        {
            entries.Add(new ExceptionFrame(kind, length, offset));
        }

        public int GetPriority()
        {
            return priority;
        }

        /// <summary>
        /// Orders by priority, ascending. Ties are decided by the reversed sequence: for two
        /// handlers of priority 2 with sequences 1 and 3, the one with sequence 1 compares greater
        /// because 3.CompareTo(1) is positive. A null other compares lower than any handler.
        /// </summary>
        public int ComparePriority(ExceptionHandler other)
        {
            if (other == null)
            {
                return 1;
            }
            int result = priority.CompareTo(other.GetPriority());
            if (result == 0)
            {
                result = other.GetSequence().CompareTo(sequence);
            }
            return result;
        }

        /// <summary>
        /// Returns the list itself, not a copy, so changes made by a caller affect this handler.
        /// </summary>
        public List<ExceptionFrame> GetEntries()
        {
            return entries;
        }
    }

    /// <summary>
    /// FieldAccessor treats the object in field on target as an IIndexSource. Reading the raw value
    /// gives GetSize, and writing it calls SetPosition. The field is read again on every call, so a
    /// replacement object placed in the field is used.
    /// </summary>
    private sealed class FieldAccessor : ReflectionAccessorBase
    {
        private object target;
        private FieldInfo field;

        /// <summary>
        /// value must be a boxed int, or the unboxing cast throws.
        /// </summary>
        public override void SetRawValue(object value)
        {
            ((IIndexSource)field.GetValue(target)).SetPosition((int)value);
        }

        public override StackValue Copy()
        {
            return new FieldAccessor(field, target);
        }

        public override object GetRawValue()
        {
            return ((IIndexSource)field.GetValue(target)).GetSize();
        }

        /// <summary>
        /// As with FieldInfo.GetValue, target may be null when field is static.
        /// </summary>
        public FieldAccessor(FieldInfo field, object target)
        {
            this.field = field;
            this.target = target;
        }
    }

    private sealed partial class Emitter : IIndexSource
    {
        /// <summary>
        /// indexStack holds positions in entries rather than the handlers themselves. PopGroup and
        /// PeekGroup map a position back to its handler, and both throw InvalidOperationException
        /// when the stack is empty.
        /// </summary>
        private Stack<int> indexStack;
        private List<ExceptionHandler> entries;

        public int GetStackCount()
        {
            return indexStack.Count;
        }

        public ExceptionHandler PopGroup()
        {
            return entries[indexStack.Pop()];
        }

        public ExceptionHandler PeekGroup()
        {
            return entries[indexStack.Peek()];
        }

        /// <summary>
        /// Always 0, so a FieldAccessor over an Emitter field reads 0.
        /// </summary>
        public override int GetSize()
        {
            return 0;
        }

        /// <summary>
        /// Scans entries in index order and pushes the index of every handler whose priority equals
        /// position. With priorities [1, 2, 1] and position 1, indices 0 and 2 are pushed, and
        /// PeekGroup returns entries[2]. If nothing matches, nothing is pushed.
        /// </summary>
        public override void SetPosition(int position)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                if (entries[i].GetPriority() == position)
                {
                    indexStack.Push(i);
                }
            }
        }

        /// <summary>
        /// Both collections start empty. Handlers must be added to entries before SetPosition can
        /// push any index.
        /// </summary>
        public Emitter()
        {
            entries = new List<ExceptionHandler>();
            indexStack = new Stack<int>();
        }
    }
}
