/*
 * Holds what a contact list entry shows for a user, group or other chat: an alias, an icon and a
 * set of flags, with each setter raising a change notice through the base SetProperty. Alias and
 * Icon also announce the properties derived from them, AliasByRemark and IconUrl, so bindings to
 * either side refresh together. Subclasses override AliasByRemark and IsGroup: UserModel puts its
 * remark ahead of the alias, and GroupModel returns true for IsGroup.
 */
using Zaldato.CommonHelper;
using Zaldato.DataModel.Enums;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models
{
    /// <summary>
    /// 头像Model
    /// </summary>
    public class HeadModel : BaseModel
    {
        private string _alias;
        private string _icon;
        private string _svgUrl;
        private bool _isSvg;
        private bool _isFavorite;
        private bool _isMuted;
        private bool _isBuddy;
        private bool _isBlocked = false;
        private bool _hideInContactsList = false;
        private bool _isAudioCalling;
        private bool _isVideoCalling;
        private bool _isPrivacyMode;

        public string Alias
        {
            get { return _alias; }
            // AliasByRemark has no field of its own, so its notice must be raised here; without
            // it, a displayed name derived from the alias would stay stale.
            set { SetProperty(ref _alias, value); OnPropertyChanged(nameof(AliasByRemark)); }
        }

        /// <summary>
        /// The name shown for the contact: the remark when a subclass has one, else the alias.
        /// </summary>
        public virtual string AliasByRemark
        {
            get { return Alias; }
        }

        public string Icon
        {
            get { return _icon; }
            // IconUrl is computed from Icon, so it is announced along with it. Setting IsSvg or
            // SvgUrl announces only that property, not IconUrl.
            set { SetProperty(ref _icon, value); OnPropertyChanged(nameof(IconUrl)); }
        }

        public string IconUrl
        {
            // An SVG with a non-empty SvgUrl comes first. Otherwise FileHelper turns the Icon id
            // into a thumbnail URL, and that also happens when IsSvg is true but SvgUrl is empty.
            get { return IsSvg && !string.IsNullOrEmpty(SvgUrl) ? SvgUrl : FileHelper.GetPhotoUrlFromId(Icon, PictureSize.Thumbnail); }
        }

        public string SvgUrl
        {
            get { return _svgUrl; }
            set { SetProperty(ref _svgUrl, value); }
        }

        public bool IsSvg
        {
            get { return _isSvg; }
            set { SetProperty(ref _isSvg, value); }
        }

        public bool IsFavorite
        {
            get { return _isFavorite; }
            set { SetProperty(ref _isFavorite, value); }
        }

        public bool IsMuted
        {
            get { return _isMuted; }
            set { SetProperty(ref _isMuted, value); }
        }

        public bool IsBuddy
        {
            get { return _isBuddy; }
            set { SetProperty(ref _isBuddy, value); }
        }

        public bool IsBlocked
        {
            get { return _isBlocked; }
            set { SetProperty(ref _isBlocked, value); }
        }

        public bool HideInContactsList
        {
            get { return _hideInContactsList; }
            set { SetProperty(ref _hideInContactsList, value); }
        }

        public bool IsAudioCalling
        {
            get { return _isAudioCalling; }
            set { SetProperty(ref _isAudioCalling, value); }
        }

        public bool IsVideoCalling
        {
            get { return _isVideoCalling; }
            set { SetProperty(ref _isVideoCalling, value); }
        }

        /// <summary>
        /// A contact in privacy mode can't be shared.
        /// </summary>
        public bool IsPrivacyMode
        {
            get { return _isPrivacyMode; }
            set { SetProperty(ref _isPrivacyMode, value); }
        }

        public virtual bool IsGroup
        {
            // UserModel, StoryModel and FileHelperModel keep false; GroupModel overrides this to
            // return true.
            get { return false; }
        }
    }
}
