/*
 * Represents one slot of an array, found by the array and an index. Reads use Array.GetValue, and
 * writes convert the value to the element's primitive type before Array.SetValue. Field writes on
 * a struct element go through a boxed copy that is stored back.
 */
using System;
using System.Reflection;

public partial class BoxedValues
{
    sealed partial class ArrayElementNode : ValueNodeBase
    {
        Array array;
        int index;

        public override Type GetNativeType() => array.GetType().GetElementType();

        public override StackValue CloneValue() => new ArrayElementNode(array, index);

        public override object ToObject() => array.GetValue(index);

        /// <summary>
        /// For a value-type element, GetValue returns a boxed copy, so the field is set on that
        /// copy and the copy is written back into the slot. Reference-type elements are changed in
        /// place.
        /// </summary>
        public override void SetFieldValue(FieldInfo field, object value)
        {
            object element = ToObject();
            field.SetValue(element, value);
            if (element is ValueType)
                AssignObject(element);
        }

        public override void AssignObject(object value)
        {
            // Array.SetValue does not narrow, so for example an int stored into a byte[] is first
            // converted with Convert.ToByte. A value of 300 makes Convert throw OverflowException.
            // Other element types pass unchanged.
            switch (Type.GetTypeCode(array.GetType().GetElementType()))
            {
                case TypeCode.SByte: value = Convert.ToSByte(value); break;
                case TypeCode.Byte: value = Convert.ToByte(value); break;
                case TypeCode.Char: value = Convert.ToChar(value); break;
                case TypeCode.Int16: value = Convert.ToInt16(value); break;
                case TypeCode.UInt16: value = Convert.ToUInt16(value); break;
                case TypeCode.Int32: value = Convert.ToInt32(value); break;
                // An int keeps its bits, so -1 becomes 4294967295, where Convert.ToUInt32(-1)
                // would throw.
                case TypeCode.UInt32: value = value is int i32 ? unchecked((uint)i32) : Convert.ToUInt32(value); break;
                case TypeCode.Int64: value = Convert.ToInt64(value); break;
                case TypeCode.UInt64: value = Convert.ToUInt64(value); break;
            }
            array.SetValue(value, index);
        }
    }
}
