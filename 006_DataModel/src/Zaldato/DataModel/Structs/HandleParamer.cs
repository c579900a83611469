using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using System;

namespace Zaldato.DataModel.Structs
{
    /// <summary>
    /// A struct, so changes made to a copy, such as setting result, don't reach the caller.
    /// </summary>
    public struct HandleParamer
    {
        private BaseModel contact;
        private string primaryKey;
        private string id;
        private string select;
        private object data;
        private object result;
        private bool isSuccessed;
        private bool isNewStatus;
        private bool isStatusRecovered;
        private int requestType;
        private int primaryStatus;
        private int newStatus;
        private long version;
        private BaseModel baseEntiry;
        private Action firstAction;

        public string Str0
        {
            get { return primaryKey; }
            set { primaryKey = value; }
        }

        public int Int0
        {
            get { return requestType; }
            set { requestType = value; }
        }

        public bool BoolValue0
        {
            get { return isSuccessed; }
            set { isSuccessed = value; }
        }

        public bool BoolValue1
        {
            get { return isNewStatus; }
            set { isNewStatus = value; }
        }

        public BaseModel Model
        {
            get { return baseEntiry; }
            set { baseEntiry = value; }
        }

        public BaseModel Target
        {
            get { return contact; }
            set { contact = value; }
        }
    }
}
