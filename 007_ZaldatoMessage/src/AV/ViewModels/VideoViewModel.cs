using Zaldato.Message.AV.Views;

namespace Zaldato.Message.AV.ViewModels
{
    /// <summary>
    /// The 1:1 call window's state: its size, and whether its buttons, the caller's logo and the
    /// device popups show.
    /// </summary>
    public class VideoViewModel : ViewModel
    {
        private double windowWidth;
        private double windowHeight;
        private double windowMinWidth;
        private double windowMinHeight;
        private bool isShowContactIconLogo;
        private bool isShowButtons = true;
        private bool isCameraDevicePopupOpen;
        private bool isMicDevicePopupOpen;

        public VideoViewModel(CallController callController) : base(callController)
        {
            // Video calls open landscape, audio calls portrait.
            bool isVideo = this.CallController?.IsVideoCall == true;
            this.windowWidth = isVideo ? 640 : 360;
            this.windowHeight = isVideo ? 640 / VideoCallWindow2Constants.LandscapeRateWH : 360 / VideoCallWindow2Constants.PortraitRateWH;
            this.windowMinWidth = this.windowWidth / 2;
            this.windowMinHeight = this.windowHeight / 2;
        }

        public double WindowWidth
        {
            get => this.windowWidth;
            set { this.windowWidth = value; this.OnPropertyChanged(); }
        }

        public double WindowHeight
        {
            get => this.windowHeight;
            set { this.windowHeight = value; this.OnPropertyChanged(); }
        }

        public double WindowMinWidth
        {
            get => this.windowMinWidth;
            set { this.windowMinWidth = value; this.OnPropertyChanged(); }
        }

        public double WindowMinHeight
        {
            get => this.windowMinHeight;
            set { this.windowMinHeight = value; this.OnPropertyChanged(); }
        }

        public bool IsShowContactIconLogo
        {
            get => this.isShowContactIconLogo;
            set { this.isShowContactIconLogo = value; this.OnPropertyChanged(); }
        }

        public bool IsShowButtons
        {
            get => this.isShowButtons;
            set { this.isShowButtons = value; this.OnPropertyChanged(); }
        }

        public bool IsCameraDevicePopupOpen
        {
            get => this.isCameraDevicePopupOpen;
            set { this.isCameraDevicePopupOpen = value; this.OnPropertyChanged(); }
        }

        public bool IsMicDevicePopupOpen
        {
            get => this.isMicDevicePopupOpen;
            set { this.isMicDevicePopupOpen = value; this.OnPropertyChanged(); }
        }
    }
}
