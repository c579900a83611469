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
    }
}
