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
        private string _typeName;

        public DBTypeNameAttribute(string typeName)
        {
            _typeName = typeName;
        }

        /// <summary>
        /// The table the marked class is stored in.
        /// </summary>
        public string TypeName
        {
            get { return _typeName; }
        }
    }


    /// <summary>
    /// Marks a model whose objects are stored in a table of their own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DBAttribute : Attribute
    {
    }


    /// <summary>
    /// On a class: no table of its own (see DBTypeName). On a property: not a column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = false)]
    public class DBIgnoreAttribute : Attribute
    {
    }


    /// <summary>
    /// A property that is not copied when a cached model is updated from another one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UpdateIgnoreAttribute : Attribute
    {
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
