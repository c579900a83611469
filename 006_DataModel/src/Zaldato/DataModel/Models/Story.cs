/*
 * A story item, filled from server JSON through JsonProperty-tagged private fields and marked with
 * the DB attribute for storage. Public properties wrap those fields and raise change notices, and
 * the URL properties turn the object id into FileHelper links at HD and original size. Contact,
 * DownloadProgress and Viewers are marked DBIgnore. CompareTo orders stories by timestamp, so they
 * can be sorted directly.
 */
using Zaldato.CommonHelper;
using Zaldato.DataModel.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace Zaldato.DataModel.Models
{
    [DB]
    public partial class Story : BaseModel, IComparable<Story>
    {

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
        private UserModel contact;
        private string localFilePath;
        private int downloadProgress;
        private bool isSynced;
        private bool isMine;
        private bool isOwn;
        /// <summary>
        /// Created once with the story and exposed without a setter, so callers add to this
        /// collection instead of replacing it.
        /// </summary>
        private ObservableCollection<UserModel> viewers = new ObservableCollection<UserModel>();

        public Story(bool isPublic)
        {
            // IsPublic has no setter, so only this constructor or a JSON deserializer using the
            // field attribute can set it.
            this.isPublic = isPublic;
        }

        public long Timestamp
        {
            get { return timestamp; }
            set { SetProperty(ref timestamp, value); }
        }

        public string Buid
        {
            get { return buid; }
            set { SetProperty(ref buid, value); }
        }

        /// <summary>
        /// Also the KeyID: stories are stored by their object id.
        /// </summary>
        public string ObjectId
        {
            get { return objectId; }
            // KeyID follows only through this setter. A value a deserializer writes straight into
            // the objectId field does not update KeyID.
            set { SetProperty(ref objectId, value); KeyID = value; }
        }

        public string Type
        {
            get { return type; }
            set { SetProperty(ref type, value); }
        }

        /// <summary>
        /// The type string is compared exactly, so "Photo" or null makes IsPhoto, IsVideo and
        /// IsLink all false.
        /// </summary>
        public bool IsPhoto => type == "photo";

        public bool IsVideo => type == "video";

        public bool IsLink => type == "link";

        public bool IsViewed
        {
            get { return isViewed; }
            set { SetProperty(ref isViewed, value); }
        }

        public bool IsFriendOfFriends
        {
            get { return isFriendOfFriends; }
            set { SetProperty(ref isFriendOfFriends, value); }
        }

        public bool IsPublic => isPublic;

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public string Description
        {
            get { return description; }
            set { SetProperty(ref description, value); }
        }

        public string Link
        {
            get { return link; }
            set { SetProperty(ref link, value); }
        }

        public string OriginalId
        {
            get { return originalId; }
            set { SetProperty(ref originalId, value); }
        }

        /// <summary>
        /// Both URLs derive from objectId and raise no change notice when ObjectId changes.
        /// </summary>
        public string PhotoUrlLarge => FileHelper.GetPhotoUrlFromId(objectId, PictureSize.HD);

        public string Url => FileHelper.GetPhotoUrlFromId(objectId, PictureSize.Original);

        [DBIgnore]
        public UserModel Contact
        {
            get { return contact; }
            set { SetProperty(ref contact, value); }
        }

        public string LocalFilePath
        {
            get { return localFilePath; }
            set { SetProperty(ref localFilePath, value); }
        }

        [DBIgnore]
        public int DownloadProgress
        {
            get { return downloadProgress; }
            set { SetProperty(ref downloadProgress, value); }
        }

        public void SetIsSynced()
        {
            // Only sets the flag; nothing in this class clears it.
            isSynced = true;
        }

        public bool IsMine
        {
            get { return isMine; }
            set { SetProperty(ref isMine, value); }
        }

        public bool IsOwn
        {
            get { return isOwn; }
            set { SetProperty(ref isOwn, value); }
        }

        [DBIgnore]
        public ObservableCollection<UserModel> Viewers => viewers;

        /// <summary>
        /// Older stories first.
        /// </summary>
        public int CompareTo(Story other)
        {
            // Any story sorts after null. Equal timestamps compare as 0, so their order after a
            // sort is not fixed.
            return other == null ? 1 : timestamp.CompareTo(other.timestamp);
        }
    }
}
