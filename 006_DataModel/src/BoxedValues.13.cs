/*
 * Holds a boxed value-type instance and gives each clone its own copy by reflection, so changes
 * through one node do not show through another. AssignObject accepts null or value types only.
 */
using System;
using System.Reflection;

public partial class BoxedValues
{
    sealed partial class FieldCopyNode : NumericValue
    {
        object instance;

        public override StackValue CloneValue()
        {
            object copy = null;
            if (instance != null)
            {
                Type type = instance.GetType();
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A fresh default instance is created, and every public and non-public instance
                // field is then copied across one by one.
                copy = Activator.CreateInstance(type);
                foreach (FieldInfo field in fields)
                    field.SetValue(copy, field.GetValue(instance));
            }
            return new FieldCopyNode(copy);
        }

        public override object ToObject() => instance;

        public override void AssignObject(object value)
        {
            // Reference types are rejected with ArgumentException.
            if (value != null && !(value is ValueType))
                throw new ArgumentException();
            instance = value;
        }
    }
}
