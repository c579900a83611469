/*
 * Forwards assignment, reads, native type and field writes to an inner value. It reads as true
 * only when that inner value is non-null, and a clone wraps the same inner value.
 */
using System;
using System.Reflection;

public partial class BoxedValues
{
    sealed partial class NullValue : ValueNodeBase
    {
        StackValue inner;
        public override void AssignObject(object value) => inner.AssignObject(value);
        public override StackValue CloneValue() => new NullValue(inner);
        public override bool ToBoolean() => inner != null;
        public override object ToObject() => inner.ToObject();
        public override Type GetNativeType() => inner.GetNativeType();
        public override void SetFieldValue(FieldInfo field, object value) => inner.SetFieldValue(field, value);
    }
}
