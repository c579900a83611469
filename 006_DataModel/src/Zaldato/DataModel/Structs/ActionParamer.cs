using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zaldato.DataModel.Structs
{
    /// <summary>
    /// A struct, so passing it copies every field; setting a value on a copy leaves the caller's
    /// unchanged.
    /// </summary>
    public struct ActionParamer
    {
        private string id;

        /// <summary>
        /// belongBuid, friendBuid or groupBuid
        /// </summary>
        private string[] chaters;

        private byte[] fileData;

        private string select;
        private string emoticon;
        private string messageKeyId;
        private string originalFilePath;
        private int fileSource;
        private int offset;
        private int limit;
        private long floatTime;
        private long version;
        private long seqNo;
        private double timeout;
        private bool getObjects;
        private bool getDetails;
        private bool getUsers;
        /// <summary>
        /// Nullable, so unset is distinct from false.
        /// </summary>
        private bool? anon;
        private object groupNameObject;
        private Object groupDescriptionObject;
        private IList objectsList;
        private BaseModel chaterModel;
        private Dictionary<string, object> signalPack;

        /// <summary>
        /// Callbacks default to null; invoke them only after a null check.
        /// </summary>
        private Action<JToken> firstAction;
        private Action secondAction;
        private Action<string> errorAction;
        private Action<double> progressAction;
        private Action<object> nextAction;
        private Action<TaskResult> callback;
        private MsgSendModel msgSendModel;

        public string Str0
        {
            get { return id; }
            set { id = value; }
        }

        public string Str1
        {
            get { return select; }
            set { select = value; }
        }

        public string Str2
        {
            get { return emoticon; }
            set { emoticon = value; }
        }

        /// <summary>
        /// Handed back in TaskResult.AsyncKey so the caller can match the reply.
        /// </summary>
        public string AsyncKey
        {
            get { return messageKeyId; }
            set { messageKeyId = value; }
        }

        public int Int0
        {
            get { return offset; }
            set { offset = value; }
        }

        public int Int1
        {
            get { return limit; }
            set { limit = value; }
        }

        public long TimeStamp0
        {
            get { return floatTime; }
            set { floatTime = value; }
        }

        public long TimeStamp1
        {
            get { return version; }
            set { version = value; }
        }

        public long LongPara
        {
            get { return seqNo; }
            set { seqNo = value; }
        }

        public bool BoolValue0
        {
            get { return getObjects; }
            set { getObjects = value; }
        }

        public bool BoolValue1
        {
            get { return getDetails; }
            set { getDetails = value; }
        }

        public bool BoolValue2
        {
            get { return getUsers; }
            set { getUsers = value; }
        }

        public bool? BoolOrNull
        {
            get { return anon; }
            set { anon = value; }
        }

        public object obj0
        {
            get { return groupNameObject; }
            set { groupNameObject = value; }
        }

        public IList Models
        {
            get { return objectsList; }
            set { objectsList = value; }
        }

        public BaseModel Target
        {
            get { return chaterModel; }
            set { chaterModel = value; }
        }

        public Dictionary<string, object> Dic0
        {
            get { return signalPack; }
            set { signalPack = value; }
        }

        public MsgSendModel SendModel
        {
            get { return msgSendModel; }
            set { msgSendModel = value; }
        }

        /// <summary>
        /// Gets the server's reply to the request.
        /// </summary>
        public Action<JToken> SuccessCallback
        {
            get { return firstAction; }
            set { firstAction = value; }
        }

        /// <summary>
        /// Runs when the server has taken the request.
        /// </summary>
        public Action onDispatcherAckCallback
        {
            get { return secondAction; }
            set { secondAction = value; }
        }

        public Action<string> ActionByString
        {
            get { return errorAction; }
            set { errorAction = value; }
        }

        public Action<double> ActionByDouble
        {
            get { return progressAction; }
            set { progressAction = value; }
        }

        public Action<object> ActionByObject
        {
            get { return nextAction; }
            set { nextAction = value; }
        }

        public Action<TaskResult> ActionByTaskResult
        {
            get { return callback; }
            set { callback = value; }
        }
    }
}
