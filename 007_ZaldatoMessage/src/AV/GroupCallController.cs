/*
 * Manages the client side of a group audio or video call: it configures the stream from server
 * parameters, tracks the local mute and camera state, and keeps a fixed bank of video tiles in
 * step with the group's call members. SetupGroupCallWithConvId fills EncryConfig, moves the call
 * to Linking and places the local user in the last tile. The stream callbacks OnSlotAcquire,
 * OnSlotRelease, SetFrame and SyncSlot then fill, clear and refresh tiles by index, stream id or
 * user key. Tile updates are marshalled to the UI thread, and every SlotInfo change notification
 * is posted there asynchronously.
 */
namespace Zaldato.Message.AV
{
    using Zaldato.ZalteLio.Modules;
    using Zaldato.DataModel.Enums;
    using Zaldato.DataModel.Imps;
    using Zaldato.DataModel.Models;
    using Zaldato.Message.AV.Enums;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Media;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Media.Imaging;
    using DataCommon;
    using CommonLog;
    using System.ComponentModel;
    using CommonHelper;
    using Zaldato.Dispatcher.Helpers;

    public class GroupCallController : CallController
    {
        private bool needInviteAll = false;       
        /// <summary>
        /// Audio-only calls allow 20 participants and video calls 9, while the tile collection
        /// itself always holds 20 entries.
        /// </summary>
        public int MaxSlots => this.ChatType != CallChatEnum.AudioChat ? 9 : 20;
        public override bool IsGroupCall => true;
        /// <summary>
        /// Only "video_erbv_params_new" returns configured values, taken from
        /// EncryConfig.VideoERBVParams. Every other key, listed or unknown, gets a new empty array.
        /// </summary>
        public override int[] GetZensalioABIntParams(string key)
        {
            switch (key)
            {
                case "video_long_gop_params_v2":
                    return new int[] { };
                case "video_erbv_params_new":
                    return EncryConfig.VideoERBVParams;
                case "video_trans_key_params":
                    return new int[] { };
                case "video_h264_skip_params":
                    return new int[] { };
                case "group_video_ARQ_params":
                    return new int[] { };
                case "video_new_jitter_params":
                    return new int[] { };
                case "video_h264_basic_params":
                    return new int[] { };
                case "video_h264_rc_params":
                    return new int[] { };
                case "video_ARQ_Rtt_params":
                    return new int[] { };
                case "video_h264_complex_params":
                    return new int[] { };
                case "video_sendersideBWE_params":
                    return new int[] { };
                default:
                    return new int[] { };
            }
        }
        /// <summary>
        /// 是否闭麦
        /// </summary>
        public override bool IsMuted
        {
            get => base.IsMuted;
            // Nothing happens when the value is unchanged. Otherwise the local user's entry in the
            // group's call member list, matched by uid, is updated as well, and the new state is
            // sent for this call.
            set
            {
                if (base.IsMuted != value)
                {
                    base.IsMuted = value;
                    var model = this.Contact as GroupModel;
                    if (model != null)
                    {
                        var myUser = model.GroupCallMembers?.FirstOrDefault(n => n.KeyID == ZALDATO.Instance.User.Uid);
                        if (myUser != null)
                        {
                            myUser.IsMicMuted = value;
                        }
                    }
                    AVCenter.Instance.SendMuteStatus(this.Buid, value);
                }
            }
        }
        /// <summary>
        /// 摄像头关闭
        /// </summary>
        public override bool IsCameraMuted
        {
            get => base.IsCameraMuted;
            set
            {
                // While the camera failed to initialise or none is detected, any requested value
                // is replaced with false.
                if (this.CameraInitFailed || this.NoCameraDetected)
                    value = false;
                if (base.IsCameraMuted != value)
                {
                    // The status is sent before the base value is stored.
                    AVCenter.Instance.SendCameraMuteStatus(Buid, value);
                    base.IsCameraMuted = value;
                }
            }
        }
        /// <summary>
        /// 需要邀请全员
        /// </summary>
        public bool NeedInviteAll
        {
            get => this.needInviteAll;
            // A change event is raised on every assignment, even when the value is the same.
            set
            {
                this.needInviteAll = value;
                OnPropertyChanged(nameof(this.NeedInviteAll));
            }
        }
        /// <summary>
        /// Holds the tile state bound to the call view. Entries are replaced or reset in place by
        /// index and are never removed, so indexes stay stable for the stream callbacks.
        /// </summary>
        public ObservableCollection<SlotInfo> videoSlots = new ObservableCollection<SlotInfo>();
        protected override SoundPlayer ringtonePlayer { get; set; } = new SoundPlayer(Zaldato.CommonAssets.Properties.Resource.music_vibelong_confirm);

        public GroupCallController(string buid, bool isVideo) : base(buid, isVideo ? CallChatEnum.VideoChat : CallChatEnum.AudioChat)
        {
            this.CallType = AvCallModuleBase.TypeEnum.GroupCall;
            InitProperties();
        }
        /// <summary>
        /// When the group's call member list changes, any tile whose stream id or user key matches
        /// a listed member is reset to empty.
        /// </summary>
        private void ListenEvent()
        {
            var model = this.Contact as GroupModel;
            if (model != null)
            {
                model.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(model.GroupCallMembers))
                    {
                        foreach (var slot in this.videoSlots)
                        {
                            if (model.GroupCallMembers.Any(m => slot.StreamId == m.StreamId || slot.KeyID == m.KeyID))
                            {
                                slot.Reset();
                            }
                        }
                    }
                };
            }
        }
        /// <summary>
        /// Creates 20 empty tiles, so index 19 is the one SetupGroupCallWithConvId later gives to
        /// the local user. The single 64 kbps bitrate stays in effect only until setup replaces it.
        /// </summary>
        private void InitProperties()
        {
            for (int i = 0; i < 20; i++)
            {
                this.videoSlots.Add(new SlotInfo());
            }
            EncryConfig.MaxVideoBitratesKbps = new int[] { 64 };
            IsInitiator = true;
        }
        /// <summary>
        /// Mirrors the controller's own preview frame, camera, mic and camera-availability state
        /// onto the tile whose StreamId equals the local stream id. Empty tiles have a null
        /// StreamId, so before setup no tile matches and only the base notification runs.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName]string name = null)
        {
            base.OnPropertyChanged(name);
            var slot = this.videoSlots.FirstOrDefault(x => x.StreamId == EncryConfig.StreamId);
            if (name == nameof(this.CurrentPreviewFrame))
            {
                if (slot != null)
                    slot.CurrentFrame = CurrentPreviewFrame;
            }
            else if (name == nameof(this.IsCameraMuted))
            {
                if (slot != null)
                    slot.CameraMuted = IsCameraMuted;
            }
            else if (name == nameof(this.IsMuted))
            {
                if (slot != null)
                    slot.MicMuted = IsMuted;
            }
            else if (name == nameof(this.CameraInitFailed) || name == nameof(this.NoCameraDetected))
            {
                if (slot != null)
                    slot.CameraUnable = CameraInitFailed || NoCameraDetected;
            }
        }
        public void OnReleaseStream(int streamId)
        {
            this.CallHandler.OnReleaseStream(streamId);
        }
        /// <summary>
        /// Must run before frames can reach the local tile, because it assigns the local stream id
        /// that OnPropertyChanged looks for. The same sharedKey is stored as both SharedKey and
        /// ServerKey.
        /// </summary>
        public void SetupGroupCallWithConvId(string gid, string convId, JArray pipes, byte[] sharedKey, byte[] cbcKey, ushort streamId, int numPeople, int[] maxVideoBitrates, bool isVideo, byte[] abVector, double[] bitrateParams, int[] videoERBVParams, int[] maxGroupVideoBitrates, bool errorCorrectionAllowed, double[] errorCorrectionParams, double[] audioRetransmitParams, double[] audioHarqParams, double[][] qualityConfig)
        {
            AVSession.Instance.BaseCameraLinkActionModel.ConvId = convId;
            this.EncryConfig.Pipes = pipes;
            this.EncryConfig.ConvId = convId;
            this.EncryConfig.SharedKey = sharedKey;
            this.EncryConfig.ServerKey = sharedKey;
            this.EncryConfig.ServerCbcKey = cbcKey;
            this.EncryConfig.StreamId = streamId;
            this.EncryConfig.MaxVideoBitratesKbps = maxVideoBitrates;
            this.EncryConfig.AbVector = abVector;
            this.EncryConfig.BitrateParams = bitrateParams;
            this.EncryConfig.VideoERBVParams = videoERBVParams;
            this.EncryConfig.MaxGroupVideoBitrates = maxGroupVideoBitrates;
            this.EncryConfig.ErrorCorrectionAllowed = errorCorrectionAllowed;
            this.EncryConfig.ErrorCorrectionParams = errorCorrectionParams;
            this.EncryConfig.AudioRetransmitParams = audioRetransmitParams;
            this.EncryConfig.AudioHarqParams = audioHarqParams;
            this.EncryConfig.QualityConfigParams = qualityConfig;
            this.ChatType = isVideo ? CallChatEnum.VideoChat : CallChatEnum.AudioChat;
            this.BeginLog();
            this.Log("stream_id", EncryConfig.StreamId);
            // This is evaluated before CallState is set to Linking below, so it records whether
            // the call was still ringing when setup began.
            this.Log("joined_from_ringing", this.CallState == AVStateEnum.Ringing);
            this.Log("num_people_at_start", numPeople);
            CallState = AVStateEnum.Linking;
            
            AVReportData._convid = convId;
            // Convert.ToBase64String throws on a null array, so abVector must be non-null.
            AVReportData._ab_str = Convert.ToBase64String(abVector);
            var me = MessagePlugEntry.Instance.StartAction(Zaldato.DataModel.Enums.ActionTypes.GetHeadModelById, new Zaldato.DataModel.Structs.ActionParamer { Str0 = ZALDATO.Instance.User.Uid }) as UserModel;
            if (me != null)
                me.IsCameraMuted = false;
            Utils.InvokeOnUI(() =>
            {
                // Replaces the last tile object outright rather than updating it, so bindings to
                // the old tile instance no longer see changes. The local user always ends up at
                // index Count - 1, which is 19.
                this.videoSlots[this.videoSlots.Count - 1] = new SlotInfo
                {
                    KeyID = ZALDATO.Instance.User.Uid,
                    StreamId = streamId,
                    Alias = ZALDATO.Instance.User.Alias,
                    IsSelf = true,
                    IconUrl = ZALDATO.Instance.User.ProfilePhotoUrl,
                    CameraUnable = CameraInitFailed || NoCameraDetected
                };
            });
        }
        /// <summary>
        /// Copies a new frame from the local user's tile, matched by uid, into CurrentPreviewFrame.
        /// Changes to any other property or any other tile are ignored.
        /// </summary>
        private void SlotInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var slot = sender as SlotInfo;
            if (slot.KeyID == ZALDATO.Instance.User.Uid && e.PropertyName == nameof(slot.CurrentFrame))
            {
                this.CurrentPreviewFrame = slot.CurrentFrame;
            }
        }
        /// <summary>
        /// Leaving the group call is sent only when isSendLog is true. The base teardown always
        /// receives false.
        /// </summary>
        public override void EndAll(bool isSendLog)
        {
            if (isSendLog)
            {
                AVCenter.Instance.LeaveGroupCall(this.Buid);
            }    
            
            base.EndAll(false);
        }
        public override void SetupSendAck()
        {
        }
        public override void SelfAcceptedElsewhere()
        {
            // Another device of the same user accepted the call, so this controller is removed.
            LogHelper.Info("[RemoveCallController]SelfAcceptedElsewhere");
            AVCenter.Instance.RemoveCallController();
        }
        public override void AcceptCall()
        {
            // Checks microphone access for audio calls and camera access for video calls. If
            // access is not granted, the method returns without joining.
            if (!WindowsPrivacySettingsHelper.CheckDeviceAccessIfNeed((ChatType == CallChatEnum.AudioChat) ? CheckDeviceAccessType.Mic : CheckDeviceAccessType.Camera, AVCenter.Instance.GetDevicePopModule()))
            {
                return;
            }
            AVCenter.Instance.JoinGroupCall(this.Buid, this.IsVideoCall, AvCallModuleBase.CallFromEnum.Ringing);
        }
        public override void BuddyAcceptedCall()
        {
            this.CallHandler.OnBuddyAcceptedCall();
        }
        public override void BuddyBusy() { }
        /// <summary>
        /// Runs on the UI thread. An index at or beyond the tile count is ignored. The tile is
        /// filled from the call member with the same stream id when one exists, and its StreamId is
        /// set either way, after the sync.
        /// </summary>
        public void OnSlotAcquire(int slotIdx, int streamId)
        {
            Utils.InvokeOnUI(() =>
            {
                if (slotIdx < this.videoSlots.Count)
                {
                    var model = this.Contact as GroupModel;
                    if (model != null)
                    {
                        var src = model.GroupCallMembers?.FirstOrDefault(x => x.StreamId == streamId);
                        if (src != null)
                        {
                            this.videoSlots[slotIdx].Sync(src);
                        }
                    }
                    this.videoSlots[slotIdx].StreamId = streamId;
                }
            });
        }
        /// <summary>
        /// Clears the tile at the given index on the UI thread. Out-of-range indexes are ignored.
        /// </summary>
        public void OnSlotRelease(int slotIdx)
        {
            Utils.InvokeOnUI(() =>
            {
                if (slotIdx < this.videoSlots.Count)
                {
                    this.videoSlots[slotIdx].Reset();
                }
            });
        }
        public void SyncSlot(UserModel buddy, int? streamId = null, bool isLocal = false)
        {
            // An explicit streamId overrides the buddy's own. For example, SyncSlot(buddy, 5)
            // updates the first tile with StreamId 5 even if buddy.StreamId is 7.
            var buddyStreamId = streamId ?? buddy.StreamId;
            // The current user's entry is skipped unless isLocal is true.
            if (isLocal == false && ApplicationSettings.Instance.CookieUid == buddy.KeyID)
                return;
            var slot = this.videoSlots.FirstOrDefault(n =>
            {
                // With no stream id available, tiles are matched by user key. If nothing matches,
                // nothing is updated.
                return buddyStreamId == null ? (n.KeyID == buddy.KeyID) : (n.StreamId == buddyStreamId);
            });
            slot?.Sync(buddy);
        }
        /// <summary>
        /// There is no bounds check, so slotIndex must be below the tile count. The angle is stored
        /// before the frame.
        /// </summary>
        public override void SetFrame(BitmapSource imageSource, int angle, int slotIndex = 0)
        {
            this.videoSlots[slotIndex].CameraAngle = angle;
            this.videoSlots[slotIndex].CurrentFrame = imageSource;
        }

        private static TimeSpan AutoRejectInterval = TimeSpan.FromMinutes(1);

        /// <summary>
        /// View state for one video tile. Each setter raises PropertyChanged through an
        /// asynchronous UI dispatch, so listeners see the event after the setter has returned.
        /// </summary>
        public class SlotInfo : INotifyPropertyChanged, IKeyId, IStreamId
        {
            private Timer timerSetSpeakingStatus = null;
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// How long IsSpeaking stays true after the last report that the user is speaking.
            /// </summary>
            private static TimeSpan SpeakingEndDuration = TimeSpan.FromMilliseconds(2000);

            private System.Windows.Media.ImageSource currentFrame;
            private int cameraAngle;
            private bool cameraMuted;
            private string alias;
            private int? streamId;
            private bool micMuted;
            private bool isSpeaking;
            private string iconUrl;
            private string keyId;
            private bool cameraUnable;

            public int? StreamId
            {
                get => this.streamId;
                set
                {
                    if (this.streamId != value)
                    {
                        this.streamId = value;
                        this.OnPropertyChanged(nameof(this.StreamId));
                    }
                }
            }

            public bool IsSelf { get; set; }
            public System.Windows.Media.ImageSource CurrentFrame
            {
                get
                {
                    return this.currentFrame;
                }
                set
                {
                    if (this.currentFrame != value)
                    {
                        this.currentFrame = value;
                        this.OnPropertyChanged(nameof(this.CurrentFrame));
                    }
                }
            }

            public int CameraAngle
            {
                get => this.cameraAngle;
                set
                {
                    if (this.cameraAngle != value)
                    {
                        this.cameraAngle = value;
                        this.OnPropertyChanged(nameof(this.CameraAngle));
                    }
                }
            }

            /// <summary>
            /// Gives -1 for the local user's tile and 1 for all others.
            /// </summary>
            public int FlipScale => IsSelf ? -1 : 1;

            public bool CameraMuted
            {
                get { return this.cameraMuted; }
                set
                {
                    // While the camera is unavailable, the tile stays camera-muted whatever value
                    // is assigned.
                    if (this.CameraUnable) value = true;
                    if (this.cameraMuted != value)
                    {
                        this.cameraMuted = value;
                        this.OnPropertyChanged(nameof(this.CameraMuted));
                    }
                }
            }

            public bool MicMuted
            {
                get => this.micMuted;
                set
                {
                    if (this.micMuted != value)
                    {
                        // Muting clears IsSpeaking before the flag is stored. The change event
                        // below is raised even when the value did not change.
                        if (value)
                        {
                            this.IsSpeaking = false;
                        }
                        this.micMuted = value;
                    }
                    this.OnPropertyChanged("MicMuted");
                }
            }

            public bool IsSpeaking
            {
                get => this.isSpeaking;
                set
                {
                    // A mic-muted tile is never shown as speaking.
                    if (this.MicMuted) value = false;
                    if (value)
                    {
                        // Each true assignment replaces any pending one-shot timer, which extends
                        // the speaking period. For example, true at 0 ms and again at 1500 ms
                        // makes the tile fall back to not speaking at about 3500 ms, with the
                        // reset dispatched to the UI thread.
                        this.timerSetSpeakingStatus?.Dispose();
                        this.timerSetSpeakingStatus = null;
                        this.timerSetSpeakingStatus = new Timer((s) =>
                        {
                            Utils.InvokeOnUI(() =>
                            {
                                this.IsSpeaking = false;
                            });
                        }, null, (int)SpeakingEndDuration.TotalMilliseconds, 0);
                    }
                    this.isSpeaking = value;
                    this.OnPropertyChanged(nameof(this.IsSpeaking));
                }
            }

            public string Alias
            {
                get => alias;
                set
                {
                    if (this.alias != value)
                    {
                        this.alias = value;
                        this.OnPropertyChanged(nameof(this.Alias));
                    }
                }
            }

            public string IconUrl
            {
                // Unlike the other setters, this one raises a change event even when the value is
                // unchanged.
                get => iconUrl; set
                {
                    iconUrl = value;
                    this.OnPropertyChanged(nameof(this.IconUrl));
                }
            }

            public string KeyID
            {
                get => keyId;
                set
                {
                    if (this.keyId == value) return;
                    this.keyId = value;
                    this.OnPropertyChanged(nameof(this.KeyID));
                }
            }
            public bool CameraUnable
            {
                get => this.cameraUnable;
                set
                {
                    if (this.cameraUnable == value) return;
                    this.cameraUnable = value;
                    // Becoming unable forces CameraMuted to true. Becoming able again does not
                    // unmute the camera.
                    if (value)
                        this.CameraMuted = true;
                    this.OnPropertyChanged(nameof(this.CameraUnable));
                }
            }

            protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
            {
                // Posting the event through BeginInvokeOnUI lets the setters be called from timer
                // or stream threads.
                Utils.BeginInvokeOnUI(() =>
                {
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                });
            }
            /// <summary>
            /// The assignment order matters: MicMuted is set before IsSpeaking, so a muted buddy is
            /// never shown as speaking. StreamId and the frame are not copied, so callers set the
            /// stream id separately.
            /// </summary>
            public void Sync(UserModel buddy)
            {
                try
                {
                    this.KeyID = buddy.KeyID;
                    this.Alias = buddy.Alias;
                    this.CameraMuted = buddy.IsCameraMuted;
                    this.MicMuted = buddy.IsMicMuted;
                    this.IsSpeaking = buddy.IsSpeaking;
                    this.IconUrl = buddy.IconUrl;
                }
                catch (Exception)
                {
                    throw;
                }
            }
            /// <summary>
            /// Returns the tile to its empty state. A null StreamId and KeyID mean the tile no
            /// longer matches any stream id or user key lookup.
            /// </summary>
            public void Reset()
            {
                this.alias = null;
                this.currentFrame = null;
                this.StreamId = null;
                this.KeyID = null;
                this.CameraMuted = false;
                this.CameraUnable = false;
            }
        }
    }
}
