using System;

namespace Zaldato.DB.Common
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class DBActionArrAttribute : Attribute
    {
        /// <summary>
        /// Database action types the decorated executor handles.
        /// </summary>
        private DBActionTypes[] actions;
    }
}
