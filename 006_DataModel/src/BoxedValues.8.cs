/*
 * Represents one field of a containing value. Reads fetch the owner and call FieldInfo.GetValue on
 * it, while writes go through the owner's SetFieldValue so the owner itself holds the change.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class BoxedValues
{
    sealed partial class FieldValue : ValueNodeBase
    {
        FieldInfo fieldInfo;
        StackValue inner;

        public override StackValue CloneValue() => new FieldValue(fieldInfo, inner);

        public override void AssignObject(object value) => inner.SetFieldValue(fieldInfo, value);

        public override object ToObject()
        {
            // When the owner is a pointer and the field's declaring type is a struct, the struct
            // is first copied out of native memory with Marshal.PtrToStructure, and the field is
            // read from that copy.
            object found = inner.GetNativeType().IsPointer && fieldInfo.DeclaringType.IsValueType
                ? Marshal.PtrToStructure(inner.GetAddress(), fieldInfo.DeclaringType)
                : inner.ToObject();
            return fieldInfo.GetValue(found);
        }
        /// <summary>
        /// The type reported is the field's own type, not the owner's.
        /// </summary>
        public override Type GetNativeType() => fieldInfo.FieldType;
    }
}
