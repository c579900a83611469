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
    }
}
