using Zaldato.DataModel.Enums;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models
{
    /// <summary>
    /// 头像Model
    /// </summary>
    public class HeadModel : BaseModel
    {
        /// <summary>
        /// Fields here are inherited by UserModel, GroupModel, StoryModel and FileHelperModel, so
        /// changes reach all four.
        /// </summary>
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
    }
}
