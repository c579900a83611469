/*
 * A value-type bag of generic slots passed to handlers: a string, a number, two flags and two
 * models, each a plain wrapper with no checks. The remaining private fields have no accessors in
 * this struct, so they stay at their defaults.
 */
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using System;

namespace Zaldato.DataModel.Structs
{
    public struct HandleParamer
    {
        private BaseModel target;
        private string str0;
        private string id;
        private string select;
        private object data;
        private object result;
        private bool boolValue0;
        private bool boolValue1;
        private bool isStatusRecovered;
        private int int0;
        private int primaryStatus;
        private int newStatus;
        private long version;
        private BaseModel model;
        private Action firstAction;

        public string Str0
        {
            get { return str0; }
            set { str0 = value; }
        }

        public int Int0
        {
            get { return int0; }
            set { int0 = value; }
        }

        public bool BoolValue0
        {
            get { return boolValue0; }
            set { boolValue0 = value; }
        }

        public bool BoolValue1
        {
            get { return boolValue1; }
            set { boolValue1 = value; }
        }

        /// <summary>
        /// Model and Target are separate slots; the caller decides what each holds, and both
        /// default to null.
        /// </summary>
        public BaseModel Model
        {
            get { return model; }
            set { model = value; }
        }

        public BaseModel Target
        {
            get { return target; }
            set { target = value; }
        }
    }
}
