/*
 * Profile data of the account, mapped from account JSON by Update through the key constants, with
 * each property raising a change notice. ProfilePhotoId also announces ProfilePhotoUrl, a
 * thumbnail link built by FileHelper. State and the two sync versions are not read from that JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zaldato.CommonHelper;
namespace Zaldato.DataModel.Models
{
    public class User : BaseModel
    {
        private string uid;
        private string alias;
        private string phoneNumber;
        private string contactsHash;
        private string profilePhotoId;
        private string profilePhotoIdInLogin; //登录后需要更新缓存
        private string phoneCC;

        /// <summary>
        /// The JSON keys Update reads.
        /// </summary>
        private const string UID_KEY = "uid";
        private const string ALIAS_KEY = "alias";
        private const string PHONE_NUMBER_KEY = "phone_number";
        private const string CONTACTS_HASH_KEY = "contacts_hash";
        private const string PROFILE_PHOTO_ID_KEY = "profile_photo_id";
        private const string PHONE_CC_KEY = "phone_cc";

        private int _state;

        public string Uid
        {
            get { return uid; }
            set { SetProperty(ref uid, value); }
        }

        public string Alias
        {
            get { return alias; }
            set { SetProperty(ref alias, value); }
        }

        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { SetProperty(ref phoneNumber, value); }
        }

        public string PhoneCC
        {
            get { return phoneCC; }
            set { SetProperty(ref phoneCC, value); }
        }

        public string ContactsHash
        {
            get { return contactsHash; }
            set { SetProperty(ref contactsHash, value); }
        }

        public string ProfilePhotoId
        {
            get { return profilePhotoId; }
            // ProfilePhotoUrl has no field, so without this notice bindings to it would not
            // refresh.
            set { SetProperty(ref profilePhotoId, value); OnPropertyChanged(nameof(ProfilePhotoUrl)); }
        }

        public string ProfilePhotoUrl => FileHelper.GetPhotoUrlFromId(profilePhotoId, PictureSize.Thumbnail);

        /// <summary>
        /// A UserState value; 1 (Online) while signed in.
        /// </summary>
        public int State
        {
            get { return _state; }
            set { SetProperty(ref _state, value); }
        }

        /// <summary>
        /// Versions of the contact and chat lists synced so far; below -1 until read from the store.
        /// </summary>
        public long ContactsVersion { get; set; } = -2;

        /// <summary>
        /// Starts at -2, the same as ContactsVersion.
        /// </summary>
        public long ChatsVersion { get; set; } = -2;

        /// <summary>
        /// Takes the values the account JSON holds under the keys above; missing keys keep their value.
        /// </summary>
        public void Update(JObject json)
        {
            // A key that is absent or holds null keeps the current value, so {"alias":"A"} changes
            // only Alias. A null json throws.
            Uid = json.Value<string>(UID_KEY) ?? Uid;
            Alias = json.Value<string>(ALIAS_KEY) ?? Alias;
            PhoneNumber = json.Value<string>(PHONE_NUMBER_KEY) ?? PhoneNumber;
            PhoneCC = json.Value<string>(PHONE_CC_KEY) ?? PhoneCC;
            ContactsHash = json.Value<string>(CONTACTS_HASH_KEY) ?? ContactsHash;
            // Goes through the property setter, so the ProfilePhotoUrl notice is raised here too.
            ProfilePhotoId = json.Value<string>(PROFILE_PHOTO_ID_KEY) ?? ProfilePhotoId;
        }
    }
}
