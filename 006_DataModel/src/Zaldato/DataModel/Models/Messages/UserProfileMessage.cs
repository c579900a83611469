/*
 * Models a user profile card message. Init reads anon_id, background, name, avatar, signature,
 * is_vip and card_type from imdata into properties, then derives HasBackground and HasSignature
 * from them. Most setters store the value and raise a change notice through the base
 * OnPropertyChanged. AnonId and Avatar can only be set inside the class, and Background is set
 * without a notice. AvatarUrl and BackgroundUrl turn stored photo ids into URLs through FileHelper
 * on every access.
 */
using System;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models.ResponseModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// 个人名片模型
    /// </summary>
    [DBIgnore]
    [DBTypeName("MessageModel")]
    public class UserProfileMessage : MessageModel
    {
        /// <summary>
        /// The content type is always UserProfile, whatever origin is passed.
        /// </summary>
        public UserProfileMessage(MessageOrigin origin) : base(origin)
        {
            this.MessageContentType = MessageContentType.UserProfile;
        }

        /// <summary>
        /// 匿名Id
        /// </summary>
        public string AnonId { get; private set; }

        /// <summary>
        /// 后台图
        /// </summary>
        public string Background { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string Avatar { get; private set; }

        /// <summary>
        /// Backing field for Name. Like the other notifying setters, its setter raises the notice
        /// even when the value does not change.
        /// </summary>
        private string _name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                this.OnPropertyChanged(p => this.Name);
            }
        }

        private string _signature;

        /// <summary>
        /// 签名
        /// </summary>
        public string Signature
        {
            get { return _signature; }
            set
            {
                _signature = value;
                this.OnPropertyChanged(p => this.Signature);
            }
        }

        private bool _isVip;

        /// <summary>
        /// 是否为vip
        /// </summary>
        public bool IsVip
        {
            get { return _isVip; }
            set
            {
                _isVip = value;
                this.OnPropertyChanged(p => this.IsVip);
            }
        }

        private UserProfileCardType _cardType;

        /// <summary>
        /// card类型
        /// </summary>
        public UserProfileCardType CardType
        {
            get { return _cardType; }
            set
            {
                _cardType = value;
                this.OnPropertyChanged(p => this.CardType);
            }
        }

        private bool _hasBackground;

        /// <summary>
        /// 是否含有背景图
        /// </summary>
        public bool HasBackground
        {
            get { return _hasBackground; }
            set
            {
                _hasBackground = value;
                this.OnPropertyChanged(p => this.HasBackground);
            }
        }

        private bool _hasSignature;

        /// <summary>
        /// 是否含有签名
        /// </summary>
        public bool HasSignature
        {
            get { return _hasSignature; }
            set
            {
                _hasSignature = value;
                this.OnPropertyChanged(p => this.HasSignature);
            }
        }

        /// <summary>
        /// 获取头像链接
        /// </summary>
        public string AvatarUrl
        {
            get
            {
                // With no avatar id, a pack URI to a bundled default image is returned; otherwise
                // the id becomes a thumbnail-size URL.
                if (string.IsNullOrEmpty(Avatar))
                {
                    return "pack://application:,,,/Zaldato.CommonAssets;component/Images/defaultProfileimo.png";
                }
                return FileHelper.GetPhotoUrlFromId(Avatar, PictureSize.Thumbnail);
            }
        }

        /// <summary>
        /// 获取背景链接
        /// </summary>
        public string BackgroundUrl
        {
            get
            {
                // With no background id the result is an empty string; otherwise it is an
                // original-size URL.
                if (string.IsNullOrEmpty(Background))
                {
                    return string.Empty;
                }
                return FileHelper.GetPhotoUrlFromId(Background, PictureSize.Original);
            }
        }

        protected override void Init()
        {
            this.AnonId = this.imdata.Value<string>("anon_id");
            this.Background = this.imdata.Value<string>("background");
            this.Name = this.imdata.Value<string>("name");
            this.Avatar = this.imdata.Value<string>("avatar");
            this.Signature = this.imdata.Value<string>("signature");
            this.IsVip = this.imdata.Value<bool>("is_vip");
            // Parsing ignores case, so "Signature_With_Bg" maps to signature_with_bg. Numeric text
            // such as "2" also parses, and so does "9", which gives an undefined value. A missing
            // or unknown name leaves CardType as it was, which is @default for a new instance.
            if (Enum.TryParse(this.imdata.Value<string>("card_type"), true, out UserProfileCardType result))
            {
                this.CardType = result;
            }
            // These two lines must come after the Background and Signature assignments, because
            // the flags are derived from them. Later changes to those properties do not recompute
            // the flags.
            this.HasBackground = !string.IsNullOrEmpty(this.Background);
            this.HasSignature = !string.IsNullOrEmpty(this.Signature);
        }
    }
}
