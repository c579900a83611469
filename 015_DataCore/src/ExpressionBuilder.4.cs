/*
 * Wraps native-integer, enum and raw-memory values behind the StackValue API, and keeps groups of
 * line, column and flag records. UIntPtrValue and EnumValue widen their value into an Int32Value
 * or Int64Value converter that answers most conversions. MemoryPointerValue reads and writes the
 * bytes at an address through Marshal. FieldAccessor forwards an int written to it to the
 * GroupVisitor stored in a field. EntryAccumulator is one such visitor: it responds by stacking
 * the positions of matching EntryGroups, which PopGroup and PeekGroup read back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class ExpressionBuilder {
    private sealed partial class IntPtrValue : ValueBase {
        /// <summary>
        /// Returns a fresh wrapper over the same address rather than this instance, so a later
        /// SetValue on either object changes only that object's stored pointer.
        /// </summary>
        public override StackValue GetElementAccessor() {
            return new IntPtrValue(pointer);
        }
        /// <summary>
        /// The unboxing cast accepts only a boxed IntPtr, and null or any other type throws.
        /// converted is recomputed right after, so the two fields stay in step.
        /// </summary>
        public override void SetValue(object value) {
            pointer = (IntPtr)value;
            converted = FromIntPtr(pointer);
        }
    }

    private sealed partial class UIntPtrValue : ValueBase {
        /// <summary>
        /// Holds the value as a signed integer of the process's pointer width, built from
        /// uintPtrValue. Most conversions delegate to it, so it must be rebuilt whenever the value
        /// changes, as SetValue does.
        /// </summary>
        private StackValue converter;
        private UIntPtr uintPtrValue;

        /// <summary>
        /// On a 32-bit process the value is reinterpreted as an int, so in the default unchecked
        /// context 4294967295 becomes -1. On 64-bit it goes through long the same way, so large
        /// unsigned inputs give a negative converter value.
        /// </summary>
        private static StackValue CreateConverter(UIntPtr value) {
            if (IntPtr.Size == 4) {
                return new Int32Value((int)value.ToUInt32());
            }
            return new Int64Value((long)value.ToUInt64());
        }

        /// <summary>
        /// Members that must keep the unsigned meaning read uintPtrValue directly instead of the
        /// signed converter: this one, ToPointer2, ToBoolean and GetValue.
        /// </summary>
        public override UIntPtr ToNativeUnsigned() {
            return uintPtrValue;
        }
        public override byte ToByte() {
            return converter.ToByte();
        }
        public override float ToSingle() {
            return converter.ToSingle();
        }
        public override ushort ToUInt16() {
            return converter.ToUInt16();
        }
        public override StackValue GetElementAccessor() {
            return new UIntPtrValue(uintPtrValue);
        }
        public override IntPtr ToNativeInt() {
            return converter.ToNativeInt();
        }
        public override sbyte ToSByte() {
            return converter.ToSByte();
        }
        public override short ToInt16() {
            return converter.ToInt16();
        }
        public override uint ToUInt32() {
            return converter.ToUInt32();
        }
        public override void SetValue(object value) {
            uintPtrValue = (UIntPtr)value;
            converter = CreateConverter(uintPtrValue);
        }
        public override TypeCode GetTypeCode() {
            return converter.GetTypeCode();
        }
        public override ulong ToUInt64() {
            return converter.ToUInt64();
        }
        public override unsafe void* ToPointer2() {
            return uintPtrValue.ToPointer();
        }
        /// <summary>
        /// Any nonzero value is true, whatever sign it would take once converted.
        /// </summary>
        public override bool ToBoolean() {
            return uintPtrValue != UIntPtr.Zero;
        }
        public override int ToInt322() {
            return converter.ToInt322();
        }
        public override object ConvertTo(Type targetType, bool flag) {
            return converter.ConvertTo(targetType, flag);
        }
        public override double ToDouble() {
            return converter.ToDouble();
        }
        public override object GetValue() {
            return uintPtrValue;
        }
        public override long ToInt642() {
            return converter.ToInt642();
        }
        /// <summary>
        /// Reports UIntPtr itself, while GetTypeCode is left to the converter.
        /// </summary>
        public override Type GetValueType() {
            return typeof(UIntPtr);
        }
    }

    private sealed partial class EnumValue : ValueBase {
        /// <summary>
        /// Built by CreateConverter from the enum's underlying number. Every numeric conversion and
        /// AsAccessor goes through it.
        /// </summary>
        private StackValue converter;
        private Enum enumValue;

        /// <summary>
        /// Returns the enum's own type, not its underlying integer type.
        /// </summary>
        public override Type GetValueType() {
            return enumValue.GetType();
        }
        public override void SetValue(object value) {
            if (value == null) {
                throw new ArgumentException();
            }
            enumValue = (Enum)value;
            converter = CreateConverter(enumValue);
        }
        /// <summary>
        /// IntPtr.Size picks the width: a 32-bit process reads the value through ToUInt32, a 64-bit
        /// one through ToUInt64, and the result is wrapped as UIntPtr.
        /// </summary>
        public override UIntPtr ToNativeUnsigned() {
            ulong value;
            if (IntPtr.Size == 4) {
                value = ToUInt32();
            }
            else {
                value = ToUInt64();
            }
            return new UIntPtr(value);
        }
        public override int ToInt322() {
            return converter.ToInt322();
        }
        public override byte ToByte() {
            return converter.ToByte();
        }
        public override double ToDouble() {
            return converter.ToDouble();
        }
        /// <summary>
        /// Same width choice, signed. An enum member of -1 on 64-bit gives ToInt642 = -1 and so
        /// IntPtr -1.
        /// </summary>
        public override IntPtr ToNativeInt() {
            long value;
            if (IntPtr.Size == 4) {
                value = ToInt322();
            }
            else {
                value = ToInt642();
            }
            return new IntPtr(value);
        }
        public override ushort ToUInt16() {
            return converter.ToUInt16();
        }
        public override TypeCode GetTypeCode() {
            return converter.GetTypeCode();
        }
        public override object ConvertTo(Type targetType, bool flag) {
            return converter.ConvertTo(targetType, flag);
        }
        public override long ToInt642() {
            return converter.ToInt642();
        }
        public override sbyte ToSByte() {
            return converter.ToSByte();
        }
        public override uint ToUInt32() {
            return converter.ToUInt32();
        }
        public override float ToSingle() {
            return converter.ToSingle();
        }
        public override ulong ToUInt64() {
            return converter.ToUInt64();
        }

        /// <summary>
        /// Enums with an underlying type of 32 bits or narrower become Int32Value, and wider ones
        /// become Int64Value. Unsigned values are reinterpreted, so a uint member of 4294967295 is
        /// stored as -1, and a ulong member of 18446744073709551615 is stored as long -1. Any other
        /// underlying type code throws InvalidOperationException.
        /// </summary>
        private static StackValue CreateConverter(Enum value) {
            switch (value.GetTypeCode()) {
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

        public override short ToInt16() {
            return converter.ToInt16();
        }
        public override StackValue AsAccessor() {
            return converter.AsAccessor();
        }
        public override object GetValue() {
            return enumValue;
        }
        /// <summary>
        /// The new wrapper holds the same boxed enum.
        /// </summary>
        public override StackValue GetElementAccessor() {
            return new EnumValue(enumValue);
        }
    }

    private sealed partial class MemoryPointerValue : ContainerValue {
        /// <summary>
        /// elementType decides how SetValue writes and whether GetValue can read a structure. The
        /// scalar readers ignore it and read the width their return type needs.
        /// </summary>
        private Type elementType;
        private IntPtr pointer;

        /// <summary>
        /// On 32-bit the four bytes are read as int and cast through uint, so they zero-extend.
        /// Bytes holding -1 give 4294967295.
        /// </summary>
        public override UIntPtr ToNativeUnsigned() {
            long value;
            if (IntPtr.Size == 4) {
                value = (uint)Marshal.ReadInt32(pointer);
            }
            else {
                value = Marshal.ReadInt64(pointer);
            }
            return new UIntPtr((ulong)value);
        }
        public override StackValue GetElementAccessor() {
            return new MemoryPointerValue(pointer, elementType);
        }
        public override sbyte ToSByte() {
            return (sbyte)Marshal.ReadByte(pointer);
        }
        /// <summary>
        /// Reports Empty rather than a primitive code. The numeric readers below work without it.
        /// </summary>
        public override TypeCode GetTypeCode() {
            return TypeCode.Empty;
        }
        public override byte ToByte() {
            return Marshal.ReadByte(pointer);
        }
        public override Type GetValueType() {
            return typeof(Pointer);
        }
        /// <summary>
        /// On 32-bit the int read here is sign-extended, so the bytes that ToNativeUnsigned turns
        /// into 4294967295 come back here as -1.
        /// </summary>
        public override IntPtr ToNativeInt() {
            long value;
            if (IntPtr.Size == 4) {
                value = Marshal.ReadInt32(pointer);
            }
            else {
                value = Marshal.ReadInt64(pointer);
            }
            return new IntPtr(value);
        }
        /// <summary>
        /// Only a value-type element can be copied out with PtrToStructure. A reference element
        /// type throws InvalidOperationException.
        /// </summary>
        public override object GetValue() {
            if (!elementType.IsValueType) {
                throw new InvalidOperationException();
            }
            return Marshal.PtrToStructure(pointer, elementType);
        }
        public override ushort ToUInt16() {
            return (ushort)Marshal.ReadInt16(pointer);
        }
        public override void SetValue(object value) {
            // Null is rejected before any memory is touched.
            if (value == null) {
                throw new ArgumentException();
            }
            // For a value-type element, the whole value is marshaled over the target bytes.
            // Passing false means the old contents are not freed first.
            if (elementType.IsValueType) {
                Marshal.StructureToPtr(value, pointer, false);
                return;
            }
            // The width written follows the runtime type of value, not elementType: a boxed short
            // writes 2 bytes and a long writes 8. Unsigned and sbyte values are reinterpreted bit
            // for bit, so ushort 65535 is written as short -1. Other types, such as bool, string
            // or decimal, throw ArgumentException.
            switch (Type.GetTypeCode(value.GetType())) {
                case TypeCode.Char:
                    Marshal.WriteInt16(pointer, Convert.ToChar(value));
                    break;
                case TypeCode.SByte:
                    Marshal.WriteByte(pointer, unchecked((byte)Convert.ToSByte(value)));
                    break;
                case TypeCode.Byte:
                    Marshal.WriteByte(pointer, Convert.ToByte(value));
                    break;
                case TypeCode.Int16:
                    Marshal.WriteInt16(pointer, Convert.ToInt16(value));
                    break;
                case TypeCode.UInt16:
                    Marshal.WriteInt16(pointer, unchecked((short)Convert.ToUInt16(value)));
                    break;
                case TypeCode.Int32:
                    Marshal.WriteInt32(pointer, Convert.ToInt32(value));
                    break;
                case TypeCode.UInt32:
                    Marshal.WriteInt32(pointer, unchecked((int)Convert.ToUInt32(value)));
                    break;
                case TypeCode.Int64:
                    Marshal.WriteInt64(pointer, Convert.ToInt64(value));
                    break;
                case TypeCode.UInt64:
                    Marshal.WriteInt64(pointer, unchecked((long)Convert.ToUInt64(value)));
                    break;
                // Floats are stored by bit pattern. BitConverter turns the float into 4 bytes and
                // then into an int, using the same machine byte order both ways, so ToSingle
                // restores the exact value.
                case TypeCode.Single:
                    Marshal.WriteInt32(pointer, BitConverter.ToInt32(BitConverter.GetBytes(Convert.ToSingle(value)), 0));
                    break;
                case TypeCode.Double:
                    Marshal.WriteInt64(pointer, BitConverter.ToInt64(BitConverter.GetBytes(Convert.ToDouble(value)), 0));
                    break;
                default:
                    throw new ArgumentException();
            }
        }
        /// <summary>
        /// Undoes the float write: the int read from memory becomes bytes and is reinterpreted,
        /// with no numeric conversion.
        /// </summary>
        public override float ToSingle() {
            return BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(pointer)), 0);
        }
        public override long ToInt642() {
            return Marshal.ReadInt64(pointer);
        }
        /// <summary>
        /// Reads two bytes, matching how SetValue writes a char.
        /// </summary>
        public override char ToChar() {
            return (char)Marshal.ReadInt16(pointer);
        }
        public override uint ToUInt32() {
            return (uint)Marshal.ReadInt32(pointer);
        }
        public override int ToInt322() {
            return Marshal.ReadInt32(pointer);
        }
        /// <summary>
        /// Same bit-pattern round trip as ToSingle, over 8 bytes.
        /// </summary>
        public override double ToDouble() {
            byte[] bytes = BitConverter.GetBytes(Marshal.ReadInt64(pointer));
            return BitConverter.ToDouble(bytes, 0);
        }
        public override short ToInt16() {
            return Marshal.ReadInt16(pointer);
        }
        public override ulong ToUInt64() {
            return (ulong)Marshal.ReadInt64(pointer);
        }
    }

    private sealed partial class ErrorHandler {
        /// <summary>
        /// Holds a line, a column and a flag byte, which are read only through the getters.
        /// </summary>
        private int lineNumber;
        private int columnNumber;
        private byte flags;
        public int GetLineNumber() {
            return lineNumber;
        }
        public int GetColumnNumber() {
            return columnNumber;
        }
        public byte GetFlags() {
            return flags;
        }
    }

    /// <summary>
    /// Groups ErrorHandler records under an index and a start value, and those two values set the
    /// group's sort position.
    /// </summary>
    private sealed class EntryGroup {
        private int startValue;
        private List<ErrorHandler> items;
        private int index;
        public List<ErrorHandler> GetItems() {
            return items;
        }
        /// <summary>
        /// A null other counts as smaller, so the result is 1. Otherwise index ascends, and on a
        /// tie startValue descends because the comparison is reversed. With equal index, start 10
        /// against start 5 gives 5.CompareTo(10) = -1, so the group starting at 10 sorts first.
        /// </summary>
        public int CompareWith(EntryGroup other) {
            if (other == null) {
                return 1;
            }
            int result = index.CompareTo(other.GetIndex());
            if (result == 0) {
                result = other.GetStartValue().CompareTo(startValue);
            }
            return result;
        }
        /// <summary>
        /// items must already exist. Each call appends, so duplicate records are kept.
        /// </summary>
        public void AddItem(byte flags, int lineNumber, int columnNumber) {
            items.Add(new ErrorHandler(flags, lineNumber, columnNumber));
        }
        public int GetIndex() {
            return index;
        }
        public int GetStartValue() {
            return startValue;
        }
    }

    private sealed partial class FieldAccessor : ContainerValue {
        /// <summary>
        /// target is the object whose field is read. For a static field, FieldInfo.GetValue ignores
        /// it.
        /// </summary>
        private object target;
        private FieldInfo fieldInfo;
        public override StackValue GetElementAccessor() {
            return new FieldAccessor(fieldInfo, target);
        }
        /// <summary>
        /// Does not assign the field. It reads the object held there, which must be a GroupVisitor,
        /// and passes value to Select. value must be a boxed int, because unboxing any other type,
        /// or null, fails.
        /// </summary>
        public override void SetValue(object value) {
            object fieldValue = fieldInfo.GetValue(target);
            ((GroupVisitor)fieldValue).Select((int)value);
        }
        /// <summary>
        /// Returns the visitor's Size instead of the field's contents. For an EntryAccumulator that
        /// is always 0.
        /// </summary>
        public override object GetValue() {
            object fieldValue = fieldInfo.GetValue(target);
            return ((GroupVisitor)fieldValue).Size();
        }
    }

    private sealed partial class EntryAccumulator : GroupVisitor {
        /// <summary>
        /// indexStack holds positions in entries, not group indexes. Select pushes them, and
        /// PopGroup and PeekGroup turn them back into groups.
        /// </summary>
        private Stack<int> indexStack;
        private List<EntryGroup> entries;
        /// <summary>
        /// Reports 0 whatever is stacked; GetDepth gives the real count.
        /// </summary>
        public override int Size() {
            return 0;
        }
        /// <summary>
        /// Stack.Pop throws InvalidOperationException when no group has been selected. Peek does
        /// the same.
        /// </summary>
        public EntryGroup PopGroup() {
            return entries[indexStack.Pop()];
        }
        public EntryGroup PeekGroup() {
            return entries[indexStack.Peek()];
        }
        /// <summary>
        /// Pushes the position of every group whose index equals value, scanning in list order.
        /// With matches at positions 1 and 4 the stack gets 1 then 4, so PeekGroup returns
        /// entries[4]. No match pushes nothing.
        /// </summary>
        public override void Select(int value) {
            for (int i = 0; i < entries.Count; i++) {
                if (entries[i].GetIndex() == value) {
                    indexStack.Push(i);
                }
            }
        }
        public int GetDepth() {
            return indexStack.Count;
        }
    }
}
