using System;
using System.ComponentModel;
using System.Windows;
using Zaldato.DataModel.Enums;
using Zaldato.Message.AV.ViewModels;

namespace Zaldato.Message.AV.Views
{
    public enum WindowTypeEnum
    {
        VideoCall,
        GroupCall
    }

    /// <summary>
    /// A call's window: shows its view model and closes when the call is over; closing it ends the
    /// call.
    /// </summary>
    public class CallWindow : Window
    {
        private ViewModel viewModel;

        protected void Init(WindowTypeEnum windowType, ViewModel viewModel)
        {
            this.viewModel = viewModel;
            this.DataContext = viewModel;
            this.Title = viewModel.Contact?.Alias;
            var video = viewModel as VideoViewModel;
            this.Width = video?.WindowWidth ?? 720;
            this.Height = video?.WindowHeight ?? 480;
            this.MinWidth = video?.WindowMinWidth ?? 360;
            this.MinHeight = video?.WindowMinHeight ?? 240;
            if (viewModel.CallController != null)
            {
                viewModel.CallController.PropertyChanged += this.CallController_PropertyChanged;
            }
        }

        private void CallController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CallController.CallState) && ((CallController)sender).CallState == AVStateEnum.NONE)
            {
                this.Dispatcher.BeginInvoke(new Action(this.Close));
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            var controller = this.viewModel?.CallController;
            if (controller != null)
            {
                controller.PropertyChanged -= this.CallController_PropertyChanged;
                if (controller.CallState != AVStateEnum.NONE)
                {
                    controller.EndAll(true);
                }
            }
            this.viewModel?.Dispose();
        }
    }
}
