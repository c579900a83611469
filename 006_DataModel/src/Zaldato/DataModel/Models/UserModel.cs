/*
 * A contact or call participant built on HeadModel. It adds a remark that takes over the displayed
 * name, plus call state: mic, camera, speaking and stream id. IsSpeaking switches itself off
 * through a one-shot timer, so repeated speaking reports keep it on and silence clears it.
 */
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
        private int? _streamId;

        private static TimeSpan SpeakingEndDuration = TimeSpan.FromSeconds(2);

        private (Timer, DateTime) userTimerSettingSpeakingStatus;

        private string _remark;

        #endregion

        #region 属性

        public string Remark
        {
            get { return _remark; }
            set { SetProperty(ref _remark, value); OnPropertyChanged(nameof(AliasByRemark)); }
        }

        public override string AliasByRemark
        {
            // A null or empty remark falls back to the alias: remark "A" shows A, and remark ""
            // shows the alias.
            get { return string.IsNullOrEmpty(Remark) ? Alias : Remark; }
        }

        public Primitive Primitive
        {
            get { return _primitive; }
            set { SetProperty(ref _primitive, value); }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set { SetProperty(ref _imageUrl, value); }
        }

        public bool IsMicMuted
        {
            get { return _isMicMuted; }
            set { SetProperty(ref _isMicMuted, value); }
        }

        public bool IsCameraMuted
        {
            get { return _isCameraMuted; }
            set { SetProperty(ref _isCameraMuted, value); }
        }

        /// <summary>
        /// A true value falls back to false by itself SpeakingEndDuration after the last true.
        /// </summary>
        public bool IsSpeaking
        {
            get { return _isSpeaking; }
            set
            {
                if (value)
                {
                    if (userTimerSettingSpeakingStatus.Item1 == null)
                    {
                        // The timer is made once and reused. Its callback sets false through this
                        // same setter and runs on a thread-pool thread.
                        userTimerSettingSpeakingStatus.Item1 = new Timer(_ => IsSpeaking = false);
                    }
                    userTimerSettingSpeakingStatus.Item2 = DateTime.Now;
                    // Each true restarts the one-shot countdown, so reports every second keep
                    // speaking true, while two seconds without one let it fall back to false.
                    userTimerSettingSpeakingStatus.Item1.Change(SpeakingEndDuration, Timeout.InfiniteTimeSpan);
                }
                // A false value only sets the field; a pending timer is not stopped and will set
                // false again when it fires.
                SetProperty(ref _isSpeaking, value);
            }
        }

        public int? StreamId
        {
            get { return _streamId; }
            set { SetProperty(ref _streamId, value); }
        }

        #endregion
    }
}
