/*
 * Marks a class as the executor of the listed low-level database actions; DBMarket shares one
 * instance of the marked class across all of them.
 */
using System;

namespace Zaldato.DB.Common
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class DBActionArrAttribute : Attribute
    {
        private DBActionTypes[] actions;

        public DBActionArrAttribute(params DBActionTypes[] actions)
        {
            this.actions = actions;
        }

        public DBActionTypes[] Actions
        {
            get { return actions; }
        }
    }
}
