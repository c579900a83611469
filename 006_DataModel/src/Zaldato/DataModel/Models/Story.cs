using Zaldato.DataModel.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Zaldato.DataModel.Containers;

namespace Zaldato.DataModel.Models
{
    [DB]
    public partial class Story : BaseModel, IComparable<Story>
    {

        /// <summary>
        /// The JSON key names in these attributes must match what the server sends; renaming the C#
        /// fields is harmless.
        /// </summary>
        [JsonProperty(PropertyName = "timestamp")]
        private long timestamp;
        [JsonProperty(PropertyName = "buid")]
        private string buid;
        [JsonProperty(PropertyName = "object_id")]
        private string objectId;
        [JsonProperty(PropertyName = "type")]
        private string type;
        [JsonProperty(PropertyName = "is_viewed")]
        private bool isViewed; //bool
        [JsonProperty(PropertyName = "is_friend_of_friends")]
        private bool isFriendOfFriends;
        [JsonProperty(PropertyName = "is_public")]
        private bool isPublic;
        [JsonProperty(PropertyName = "title")]
        private string title;
        [JsonProperty(PropertyName = "description")]
        private string description;
        [JsonProperty(PropertyName = "link")]
        private string link;
        [JsonProperty(PropertyName = "original_id")]
        private string originalId;
        /// <summary>
        /// From here down nothing is marked for Json.NET, so these stay at defaults after parsing
        /// until set locally.
        /// </summary>
        private UserModel contact;
        private string localFilePath;
        private int downloadProgress;
        private bool isSynced;
        private bool isMine;
        private bool isOwn;
        private ObservableCollection<UserModel> viewers;

    }
}
