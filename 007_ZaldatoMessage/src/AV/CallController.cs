using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Media;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zaldato.CommonLog;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Message.AV.Enums;
using Zaldato.ZalteLio.Modules;

namespace Zaldato.Message.AV
{
    /// <summary>
    /// The current call as its window sees it: state, mute flags, frames and the media engine.
    /// Signalling goes through AVCenter, which also sets CallState.
    /// </summary>
    public class CallController : INotifyPropertyChanged
    {
        private AVStateEnum callState;
        private CallChatEnum chatType;
        private bool isMuted;
        private bool isCameraMuted;
        private bool cameraInitFailed;
        private bool noCameraDetected;
        private ImageSource currentPreviewFrame;
        private ImageSource currentFrame;
        private JObject callLog;

        public event PropertyChangedEventHandler PropertyChanged;

        public CallController(string buid, CallChatEnum chatType)
        {
            this.Buid = buid;
            this.chatType = chatType;
            this.Contact = MessagePlugEntry.Instance.StartAction(ActionTypes.GetHeadModelById, new ActionParamer { Str0 = buid }) as HeadModel;
            this.CallHandler = new CallHandler(this);
            if (chatType == CallChatEnum.VideoChat)
            {
                this.noCameraDetected = new CameraGrabber().GetCameraCount() <= 0;
            }
        }

        public string Buid { get; }

        /// <summary>
        /// The buddy's UserModel, or the group's GroupModel.
        /// </summary>
        public HeadModel Contact { get; }

        public CallHandler CallHandler { get; }

        public EncryConfig EncryConfig { get; } = new EncryConfig();

        public AvCallModuleBase.TypeEnum CallType { get; protected set; } = AvCallModuleBase.TypeEnum.NormalCall;

        public bool IsInitiator { get; set; }

        public virtual bool IsGroupCall => false;

        public bool IsVideoCall => this.ChatType == CallChatEnum.VideoChat;

        public CallChatEnum ChatType
        {
            get => this.chatType;
            set
            {
                this.chatType = value;
                this.OnPropertyChanged();
                this.OnPropertyChanged(nameof(this.IsVideoCall));
            }
        }

        public AVStateEnum CallState
        {
            get => this.callState;
            set
            {
                if (this.callState == value) return;
                this.callState = value;
                this.OnPropertyChanged();
                // Incoming calls ring until answered; the media runs once connected.
                if (value == AVStateEnum.RECEIVING || (value == AVStateEnum.Ringing && !this.IsInitiator))
                    this.ringtonePlayer?.PlayLooping();
                else
                    this.ringtonePlayer?.Stop();
                if (value == AVStateEnum.Connected)
                    this.CallHandler.Start();
            }
        }

        public virtual bool IsMuted
        {
            get => this.isMuted;
            set
            {
                this.isMuted = value;
                this.OnPropertyChanged();
            }
        }

        public virtual bool IsCameraMuted
        {
            get => this.isCameraMuted;
            set
            {
                this.isCameraMuted = value;
                this.OnPropertyChanged();
            }
        }

        public bool CameraInitFailed
        {
            get => this.cameraInitFailed;
            set
            {
                this.cameraInitFailed = value;
                this.OnPropertyChanged();
            }
        }

        public bool NoCameraDetected
        {
            get => this.noCameraDetected;
            set
            {
                this.noCameraDetected = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// My camera's picture.
        /// </summary>
        public ImageSource CurrentPreviewFrame
        {
            get => this.currentPreviewFrame;
            set
            {
                this.currentPreviewFrame = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The buddy's picture.
        /// </summary>
        public ImageSource CurrentFrame
        {
            get => this.currentFrame;
            set
            {
                this.currentFrame = value;
                this.OnPropertyChanged();
            }
        }

        protected virtual SoundPlayer ringtonePlayer { get; set; } = new SoundPlayer(Zaldato.CommonAssets.Properties.Resource.music_vibelong_confirm);

        /// <summary>
        /// The engine's int parameters by A/B key; none are set for 1:1 calls.
        /// </summary>
        public virtual int[] GetZensalioABIntParams(string key)
        {
            return new int[] { };
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string name = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Starts the call's log, written when the call closes.
        /// </summary>
        public void BeginLog()
        {
            this.callLog = new JObject { ["buid"] = this.Buid, ["is_video"] = this.IsVideoCall };
        }

        public void Log(string key, object value)
        {
            if (this.callLog == null) this.BeginLog();
            this.callLog[key] = value == null ? null : JToken.FromObject(value);
        }

        /// <summary>
        /// Accepts the ringing call once the device access it needs is there.
        /// </summary>
        public virtual void AcceptCall()
        {
            if (!WindowsPrivacySettingsHelper.CheckDeviceAccessIfNeed(this.IsVideoCall ? CheckDeviceAccessType.Camera : CheckDeviceAccessType.Mic, AVCenter.Instance.GetDevicePopModule()))
            {
                return;
            }
            AVCenter.Instance.AcceptCall();
        }

        /// <summary>
        /// Ends the call; isSendLog tells the other side.
        /// </summary>
        public virtual void EndAll(bool isSendLog)
        {
            if (isSendLog)
                AVCenter.Instance.EndCallWithReason("hangup");
            else
                AVCenter.Instance.RemoveCallController();
        }

        /// <summary>
        /// An incoming 1:1 call has reached this device.
        /// </summary>
        public virtual void SetupSendAck()
        {
            this.Log("send_ack", true);
        }

        public virtual void SelfAcceptedElsewhere()
        {
            LogHelper.Info("[RemoveCallController]SelfAcceptedElsewhere");
            AVCenter.Instance.RemoveCallController();
        }

        public virtual void BuddyAcceptedCall()
        {
            this.CallHandler.OnBuddyAcceptedCall();
        }

        public virtual void BuddyBusy()
        {
            this.Log("end_reason", "busy");
        }

        public virtual void SetFrame(BitmapSource imageSource, int angle, int slotIndex = 0)
        {
            this.CurrentFrame = imageSource;
        }

        /// <summary>
        /// The call is over here: sound and media stop, and the window closes on NONE.
        /// </summary>
        internal void Close()
        {
            this.CallState = AVStateEnum.NONE;
            this.ringtonePlayer?.Stop();
            this.CallHandler.Stop();
            LogHelper.Info("[AV] call log " + this.callLog);
        }
    }
}
