/*
 * Wraps signed and unsigned 16-bit integers, booleans and chars as StackValue entries. Each entry
 * keeps one raw field and answers the As... requests with plain C# casts of that field. Narrowing
 * casts keep only the low bits without any check, and widening keeps the sign of signed sources.
 * Every type here builds its GetKind result as an Int32Value from AsInt32, so the small types
 * become 32-bit integers when their kind is needed. Duplicate copies the field into a new
 * instance, so a later SetObject on one copy does not reach the other.
 */
using System;


public partial class NumericValues
{
    /// <summary>
    /// Signed 16-bit storage. Widening keeps the sign, so -1 gives -1 from AsInt32 and 4294967295
    /// from AsUInt32.
    /// </summary>
    private sealed class Int16Item : StackValue
    {
        private short shortValue;

        public override object GetObject()
        {
            return shortValue;
        }

        public override short AsInt16()
        {
            return shortValue;
        }

        public override uint AsUInt32()
        {
            return (uint)shortValue;
        }

        /// <summary>
        /// Keeps only the low 8 bits and reads them as signed, so 300 becomes 44 and -1 stays -1.
        /// </summary>
        public override sbyte AsSByte()
        {
            short value = shortValue;
            return (sbyte)value;
        }

        public override ushort AsUInt16()
        {
            short value = shortValue;
            // Reinterprets the same 16 bits as unsigned, so -1 becomes 65535.
            return (ushort)value;
        }

        public override byte AsByte()
        {
            short value = shortValue;
            // Keeps the low byte, so -1 becomes 255 and 300 becomes 44.
            return (byte)value;
        }

        public override ConvertibleValue GetKind()
        {
            // Promotes through AsInt32, so -5 becomes an Int32Value holding -5.
            return new Int32Value(AsInt32());
        }

        public override StackValue Duplicate()
        {
            return new Int16Item(shortValue);
        }

        public override Type ResolveType()
        {
            return typeof(short);
        }

        public override void SetObject(object value)
        {
            // Convert.ToInt16 accepts numbers and numeric strings. It throws OverflowException
            // outside -32768..32767, and because the assignment comes after the conversion, the
            // old value then stays in place.
            short converted = Convert.ToInt16(value);
            shortValue = converted;
        }

        public override int AsInt32()
        {
            return shortValue;
        }

        public Int16Item(short value)
        {
            shortValue = value;
        }
    }

    private sealed partial class UInt16Item : StackValue
    {
        /// <summary>
        /// Unsigned 16-bit storage. Widening adds zero bits, so 65535 gives 65535 from AsInt32,
        /// while AsInt16 reads the same bits as -1.
        /// </summary>
        private ushort ushortValue;

        public override ConvertibleValue GetKind()
        {
            return new Int32Value(AsInt32());
        }

        public override uint AsUInt32()
        {
            return ushortValue;
        }

        public override StackValue Duplicate()
        {
            ushort value = ushortValue;
            return new UInt16Item(value);
        }

        public override short AsInt16()
        {
            return (short)ushortValue;
        }

        public override object GetObject()
        {
            return ushortValue;
        }

        public override byte AsByte()
        {
            // Keeps the low byte, so 0x1FF gives 255 here and -1 from AsSByte.
            return (byte)ushortValue;
        }

        public override sbyte AsSByte()
        {
            return (sbyte)ushortValue;
        }

        public override Type ResolveType()
        {
            return typeof(ushort);
        }

        public override ushort AsUInt16()
        {
            return ushortValue;
        }

        public override void SetObject(object value)
        {
            ushort converted = Convert.ToUInt16(value);
            ushortValue = converted;
        }

        public override int AsInt32()
        {
            return ushortValue;
        }
    }

    private sealed partial class BoolItem : StackValue
    {
        /// <summary>
        /// Of the numeric views, only AsInt32 is defined here; it maps true to 1 and false to 0,
        /// and GetKind reuses it.
        /// </summary>
        private bool boolValue;

        public override Type ResolveType()
        {
            return typeof(bool);
        }

        public override ConvertibleValue GetKind()
        {
            return new Int32Value(AsInt32());
        }

        public override StackValue Duplicate()
        {
            bool flag = boolValue;
            return new BoolItem(flag);
        }

        public override void SetObject(object value)
        {
            // Convert.ToBoolean turns any nonzero number into true and parses the strings "True"
            // and "False".
            bool converted = Convert.ToBoolean(value);
            boolValue = converted;
        }

        public override object GetObject()
        {
            return boolValue;
        }

        public override int AsInt32()
        {
            return boolValue ? 1 : 0;
        }
    }

    private sealed partial class CharValue : StackValue
    {
        private char charValue;

        public override StackValue Duplicate()
        {
            char value = charValue;
            return new CharValue(value);
        }

        public override sbyte AsSByte()
        {
            return (sbyte)charValue;
        }

        public override ushort AsUInt16()
        {
            return charValue;
        }

        public override object GetObject()
        {
            char value = charValue;
            return value;
        }

        public override void SetObject(object value)
        {
            // Convert.ToChar needs a string of exactly one character, or a number in 0..65535.
            char converted = Convert.ToChar(value);
            charValue = converted;
        }

        public override byte AsByte()
        {
            return (byte)charValue;
        }

        public override ConvertibleValue GetKind()
        {
            return new Int32Value(AsInt32());
        }

        public override short AsInt16()
        {
            return (short)charValue;
        }
    }
}
