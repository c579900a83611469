using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Imps;
using System;
using System.Threading;

namespace Zaldato.DataModel.Models
{
    /// <summary>
    /// 用户Model
    /// </summary>
    [DB]
    public partial class UserModel : HeadModel, IStreamId
    {
        #region 字段

        private Primitive _primitive;
        private string _imageUrl;
        private bool _isMicMuted;
        private bool _isCameraMuted;
        private bool _isSpeaking;
        /// <summary>
        /// Nullable, so having no stream is distinct from stream 0.
        /// </summary>
        private int? _streamId;

        /// <summary>
        /// Static and shared by all users; not readonly, so a write changes it for everyone.
        /// </summary>
        private static TimeSpan SpeakingEndDuration = TimeSpan.FromSeconds(2);

        private (Timer, DateTime) userTimerSettingSpeakingStatus;

        #endregion
    }
}
