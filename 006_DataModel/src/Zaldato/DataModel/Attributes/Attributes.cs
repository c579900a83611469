using System;

namespace Zaldato.DataModel.Attributes
{
    /// <summary>
    /// Several keys may be declared on one property because AllowMultiple is true, and subclasses
    /// do not inherit the mark.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    public class KeyAttribute : Attribute
    {
        private string _description;
    }


    [AttributeUsage(AttributeTargets.Class)]
    public class DBTypeNameAttribute : Attribute
    {
        /// <summary>
        /// Stores the value supplied by the class-level attribute that marks a model's table name.
        /// </summary>
        private string _dalValue;
    }


    /// <summary>
    /// Like KeyAttribute, one property may carry several index marks, and derived classes do not
    /// inherit them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    public class IndexAttribute : Attribute
    {
        private string _description;
    }
}
