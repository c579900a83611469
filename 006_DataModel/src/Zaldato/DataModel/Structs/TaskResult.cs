using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using System;
using Zaldato.DataModel.Imps;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Structs
{
    /// <summary>
    /// A struct passed to Action&lt;TaskResult&gt; callbacks as a copy; a callback's edits are not
    /// seen by the sender.
    /// </summary>
    public struct TaskResult
    {
        private TaskResultTypes resultType;
        private string primaryKey;
        private object data;
        private object token;
        private BaseModel entity;
        private string id;
        private string emojiFilepath;
        private string select;
        private int taskType;
        private bool isSuccessed;
        private IList emojis;
        private long version;
        private bool hasChanged;
        private Action action;
        private JObject signalPack;

        public TaskResultTypes ResultType
        {
            get { return resultType; }
            set { resultType = value; }
        }

        public object Data
        {
            get { return data; }
            set { data = value; }
        }

        public object Data1
        {
            get { return token; }
            set { token = value; }
        }

        /// <summary>
        /// The AsyncKey of the request this result answers.
        /// </summary>
        public string AsyncKey
        {
            get { return primaryKey; }
            set { primaryKey = value; }
        }

        public string Info
        {
            get { return id; }
            set { id = value; }
        }

        public string Info1
        {
            get { return emojiFilepath; }
            set { emojiFilepath = value; }
        }

        public int Flag
        {
            get { return taskType; }
            set { taskType = value; }
        }

        public bool PullValid
        {
            get { return isSuccessed; }
            set { isSuccessed = value; }
        }

        public bool BoolValue0
        {
            get { return hasChanged; }
            set { hasChanged = value; }
        }

        public long TimeStamp
        {
            get { return version; }
            set { version = value; }
        }

        public long TimeStamp1 { get; set; }

        public BaseModel Model
        {
            get { return entity; }
            set { entity = value; }
        }

        public IList Models
        {
            get { return emojis; }
            set { emojis = value; }
        }

        public JObject JObjectData
        {
            get { return signalPack; }
            set { signalPack = value; }
        }
    }
}
