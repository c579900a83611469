/*
 * Marks a class as the handler of the listed client actions; DBMarket creates one instance of each
 * marked class and maps every listed action to it.
 */
using Zaldato.DataModel.Enums;
using System;

namespace Zaldato.DB.Common
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ActionArrAttribute : Attribute
    {
        private ActionTypes[] actions;

        public ActionArrAttribute(params ActionTypes[] actions)
        {
            this.actions = actions;
        }

        public ActionTypes[] Actions
        {
            get { return actions; }
        }
    }
}
