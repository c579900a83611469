using Newtonsoft.Json;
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
        /// These keys name the JSON fields for the values above; profilePhotoIdInLogin and _state
        /// have no key.
        /// </summary>
        private const string UID_KEY = "uid";
        private const string ALIAS_KEY = "alias";
        private const string PHONE_NUMBER_KEY = "phone_number";
        private const string CONTACTS_HASH_KEY = "contacts_hash";
        private const string PROFILE_PHOTO_ID_KEY = "profile_photo_id";
        private const string PHONE_CC_KEY = "phone_cc";

        private int _state;
    }
}
