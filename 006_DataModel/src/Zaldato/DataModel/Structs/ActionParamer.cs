/*
 * A value-type bag of request parameters passed to actions. It holds generic string, number, flag,
 * object, list and model slots, plus callbacks for the reply, the acknowledgement, a double value
 * and a TaskResult. Every property is a plain wrapper over its field, so the struct does no checks
 * and gives the slots no fixed meaning; the caller and the action agree on it. Being a struct, it
 * is copied on each assignment, so setting a property on a copy does not change the original.
 */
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
    /// A default instance has null strings, lists and callbacks, zero numbers, false flags and a
    /// null BoolOrNull, so callbacks must be null-checked before they are invoked.
    /// </summary>
    public struct ActionParamer
    {
        private string str0;

        /// <summary>
        /// belongBuid, friendBuid or groupBuid
        /// </summary>
        private string[] chaters;

        private byte[] fileData;

        private string str1;
        private string str2;
        private string asyncKey;
        private string originalFilePath;
        private int fileSource;
        private int int0;
        private int int1;
        private long timeStamp0;
        private long timeStamp1;
        private long longPara;
        private double timeout;
        private bool boolValue0;
        private bool boolValue1;
        private bool boolValue2;
        private bool? boolOrNull;
        private object object0;
        private Object groupDescriptionObject;
        private IList objectsList;
        private BaseModel target;
        private Dictionary<string, object> dic0;

        private Action<JToken> successCallback;
        private Action dispatcherAckCallback;
        private Action<string> actionByString;
        private Action<double> progressAction;
        private Action<object> actionByObject;
        private Action<TaskResult> callback;
        private MsgSendModel msgSendModel;

        public string Str0
        {
            get { return str0; }
            set { str0 = value; }
        }

        public string Str1
        {
            get { return str1; }
            set { str1 = value; }
        }

        public string Str2
        {
            get { return str2; }
            set { str2 = value; }
        }

        /// <summary>
        /// Handed back in TaskResult.AsyncKey so the caller can match the reply.
        /// </summary>
        public string AsyncKey
        {
            get { return asyncKey; }
            set { asyncKey = value; }
        }

        public int Int0
        {
            get { return int0; }
            set { int0 = value; }
        }

        public int Int1
        {
            get { return int1; }
            set { int1 = value; }
        }

        public long TimeStamp0
        {
            get { return timeStamp0; }
            set { timeStamp0 = value; }
        }

        public long TimeStamp1
        {
            get { return timeStamp1; }
            set { timeStamp1 = value; }
        }

        public long LongPara
        {
            get { return longPara; }
            set { longPara = value; }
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

        public bool BoolValue2
        {
            get { return boolValue2; }
            set { boolValue2 = value; }
        }

        /// <summary>
        /// Adds a third state, null, for when neither true nor false is given.
        /// </summary>
        public bool? BoolOrNull
        {
            get { return boolOrNull; }
            set { boolOrNull = value; }
        }

        /// <summary>
        /// Wraps object0.
        /// </summary>
        public object obj0
        {
            get { return object0; }
            set { object0 = value; }
        }

        /// <summary>
        /// Wraps objectsList, a non-generic IList whose items readers must cast.
        /// </summary>
        public IList Models
        {
            get { return objectsList; }
            set { objectsList = value; }
        }

        public BaseModel Target
        {
            get { return target; }
            set { target = value; }
        }

        public Dictionary<string, object> Dic0
        {
            get { return dic0; }
            set { dic0 = value; }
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
            get { return successCallback; }
            set { successCallback = value; }
        }

        /// <summary>
        /// Runs when the server has taken the request.
        /// </summary>
        public Action onDispatcherAckCallback
        {
            get { return dispatcherAckCallback; }
            set { dispatcherAckCallback = value; }
        }

        public Action<string> ActionByString
        {
            get { return actionByString; }
            set { actionByString = value; }
        }

        /// <summary>
        /// Wraps progressAction.
        /// </summary>
        public Action<double> ActionByDouble
        {
            get { return progressAction; }
            set { progressAction = value; }
        }

        public Action<object> ActionByObject
        {
            get { return actionByObject; }
            set { actionByObject = value; }
        }

        /// <summary>
        /// Wraps the field named callback.
        /// </summary>
        public Action<TaskResult> ActionByTaskResult
        {
            get { return callback; }
            set { callback = value; }
        }
    }
}
