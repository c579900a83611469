/*
 * The value passed to an Action<TaskResult> such as ActionParamer.ActionByTaskResult. It holds a
 * result type, the request's AsyncKey, and generic data, text, flag, time, model and JSON slots.
 * Each property wraps its field with no checks, and TimeStamp1 is the only auto-property. A
 * default TaskResult has null references, zero numbers, false flags and the zero value of
 * TaskResultTypes.
 */
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using System;
using Zaldato.DataModel.Imps;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Structs
{
    public struct TaskResult
    {
        private TaskResultTypes resultType;
        private string asyncKey;
        private object data;
        private object data1;
        private BaseModel entity;
        private string info;
        private string info1;
        private string select;
        private int flag;
        private bool pullValid;
        private IList models;
        private long timeStamp;
        private bool boolValue0;
        private Action action;
        private JObject jObjectData;

        public TaskResultTypes ResultType
        {
            get { return resultType; }
            set { resultType = value; }
        }

        /// <summary>
        /// Untyped, like Data1; readers cast to whatever the producer stored.
        /// </summary>
        public object Data
        {
            get { return data; }
            set { data = value; }
        }

        public object Data1
        {
            get { return data1; }
            set { data1 = value; }
        }

        /// <summary>
        /// The AsyncKey of the request this result answers.
        /// </summary>
        public string AsyncKey
        {
            get { return asyncKey; }
            set { asyncKey = value; }
        }

        public string Info
        {
            get { return info; }
            set { info = value; }
        }

        public string Info1
        {
            get { return info1; }
            set { info1 = value; }
        }

        public int Flag
        {
            get { return flag; }
            set { flag = value; }
        }

        public bool PullValid
        {
            get { return pullValid; }
            set { pullValid = value; }
        }

        public bool BoolValue0
        {
            get { return boolValue0; }
            set { boolValue0 = value; }
        }

        public long TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }

        public long TimeStamp1 { get; set; }

        public BaseModel Model
        {
            get { return entity; }
            set { entity = value; }
        }

        /// <summary>
        /// A non-generic IList whose items are untyped, like ActionParamer.Models.
        /// </summary>
        public IList Models
        {
            get { return models; }
            set { models = value; }
        }

        public JObject JObjectData
        {
            get { return jObjectData; }
            set { jObjectData = value; }
        }
    }
}
