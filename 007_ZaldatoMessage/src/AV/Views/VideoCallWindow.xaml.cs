/*
 * Implements a video call window whose button panel appears when the mouse moves over the window
 * or enters the content area. A 4-second timer then hides the panel, as does the mouse leaving the
 * window. The view model is built from the supplied call controller, and its size and logo
 * properties are copied onto the window whenever it reports a change.
 */
using Zaldato.Message.AV.ViewModels;
using Zaldato.DataModel.Enums;
using Zaldato.Dispatcher.CommonUserControls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace Zaldato.Message.AV.Views
{
	/// <summary>
	/// VideoCallWindow.xaml 的交互逻辑
	/// </summary>
	public partial class VideoCallWindow : CallWindow
    {
        private VideoViewModel viewModel;
        private Point lastMousePos;

        public VideoCallWindow(CallController callController = null)
            : base()
        {
            viewModel = new ViewModels.VideoViewModel(callController);
            // Subscribing before Init and InitializeComponent means size changes the view model
            // raises during initialisation already reach the window.
            this.viewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
            base.Init(WindowTypeEnum.VideoCall, viewModel);
            InitializeComponent();
            // The field initializer runs before this constructor body, so _timer already exists
            // here; each tick tries to hide the panel.
            _timer.Interval = TimeSpan.FromSeconds(4);
            _timer.Tick += _timer_Tick;
            this.Loaded += VideoCallWindow_Loaded;
        }

        private DispatcherTimer _timer = new DispatcherTimer();
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // Stopping on any press keeps the panel up while the user interacts; the left-button
            // release restarts the full 4-second countdown.
            _timer.Stop();
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            _timer.Start();
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            // A held left button, for example during a drag, postpones hiding to a later tick
            // without stopping the timer.
            if (System.Windows.Input.Mouse.LeftButton== MouseButtonState.Pressed)
            {
                return;
            }

            HideOperaPanel();
        }

        private void VideoCallWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.contain.MouseEnter += Contain_MouseEnter;
            this.MouseLeave += VideoCallWindow_MouseLeave;
            // The logo is shown only when the call is still in the RECEIVING state at load time.
            viewModel.IsShowContactIconLogo = this.viewModel.CallController.CallState == AVStateEnum.RECEIVING;
        }

        private void VideoCallWindow_MouseLeave(object sender, MouseEventArgs e)
        {
            // Resetting to (0,0) makes the next mouse move differ from the stored position, so
            // returning to the window shows the panel again.
            lastMousePos = new Point(0, 0);
            HideOperaPanel();
        }

        private void Contain_MouseEnter(object sender, MouseEventArgs e)
        {
            ShowOperationPanel();
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "WindowWidth")
            {
                var windowIntPtr = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                var scrSizeNow = System.Windows.Forms.Screen.FromHandle(windowIntPtr);
                this.Width = viewModel.WindowWidth;
            }
            else if (e.PropertyName == "WindowHeight")
            {
                var windowIntPtr = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                var scrSizeNow = System.Windows.Forms.Screen.FromHandle(windowIntPtr);
                this.Height = viewModel.WindowHeight;
            }
            else if (e.PropertyName == "WindowMinWidth")
            {
                this.MinWidth = viewModel.WindowMinWidth;
            }
            else if (e.PropertyName == "WindowMinHeight")
            {
                this.MinHeight = viewModel.WindowMinHeight;
            }
            else if (e.PropertyName == "IsShowContactIconLogo")
            {
                this.contactIcon.IsShowLogo = viewModel.IsShowContactIconLogo;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Screen coordinates are compared, so move events raised without the pointer actually
            // moving do not re-show the panel.
            var screenMouse = new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
            if (lastMousePos == screenMouse)
            {
                return;
            }

            lastMousePos = screenMouse;
            ShowOperationPanel();
        }

        /// <summary>
        /// 隐藏按钮面板
        /// </summary>
        private void HideOperaPanel()
        {
            if (!viewModel.IsShowButtons)
            {
                return;
            }
            // While a camera or microphone device popup is open, the panel stays visible and the
            // timer keeps running, so a later tick retries.
            if (viewModel.IsCameraDevicePopupOpen|| viewModel.IsMicDevicePopupOpen)
            {
                return;
            }

            viewModel.IsShowButtons = false;
            // When minimized, the timer is left running after hiding.
            if (WindowState == WindowState.Minimized)
            {
                return;
            }
            _timer.Stop();
        }

        /// <summary>
        /// 展示按钮面板
        /// </summary>
        private void ShowOperationPanel()
        {
            // When the panel is already visible, the timer is not restarted, so the panel hides 4
            // seconds after it first appeared.
            if (viewModel.IsShowButtons)
            {
                return;
            }
            viewModel.IsShowButtons = true;
            _timer.Stop();
            _timer.Start();
        }
    }
}
