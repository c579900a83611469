/*
 * Wraps a reflection MethodBase. GetAddress resolves the method handle to its native entry point
 * with GetFunctionPointer.
 */
using System;
using System.Reflection;

public partial class BoxedValues
{
    sealed class MethodBaseNode : NumericValue
    {
        MethodBase method;
        public MethodBaseNode(MethodBase method) => AssignObject(method);
        public override object ToObject() => method;
        public override Type GetNativeType() => typeof(MethodBase);
        public override void AssignObject(object value) => method = (MethodBase)value;
        public override IntPtr GetAddress() => method.MethodHandle.GetFunctionPointer();
        /// <summary>
        /// A null method reads as false.
        /// </summary>
        public override bool ToBoolean() => method != null;
        /// <summary>
        /// The clone refers to the same MethodBase.
        /// </summary>
        public override StackValue CloneValue() => new MethodBaseNode(method);
    }
}
