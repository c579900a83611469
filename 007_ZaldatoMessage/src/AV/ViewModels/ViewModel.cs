using System.Windows.Input;
using Zaldato.DataModel.Models;
using Zaldato.Dispatcher.Base;
using Zaldato.Dispatcher.Command;

namespace Zaldato.Message.AV.ViewModels
{
    /// <summary>
    /// What every call window binds: the call's controller and the buttons that drive it. Without
    /// a controller the current call's is taken.
    /// </summary>
    public class ViewModel : BaseViewModel
    {
        private bool isShowAddMembersPanel;

        public ViewModel(CallController callController)
        {
            this.CallController = callController ?? AVCenter.Instance.CallController;
            this.AcceptCommand = new VMCommand(obj => this.CallController?.AcceptCall());
            this.HangUpCommand = new VMCommand(obj => this.CallController?.EndAll(true));
            this.MuteCommand = new VMCommand(obj =>
            {
                if (this.CallController != null) this.CallController.IsMuted = !this.CallController.IsMuted;
            });
            this.CameraCommand = new VMCommand(obj =>
            {
                if (this.CallController != null) this.CallController.IsCameraMuted = !this.CallController.IsCameraMuted;
            });
        }

        public CallController CallController { get; }

        /// <summary>
        /// The buddy's UserModel, or the group's GroupModel.
        /// </summary>
        public HeadModel Contact => this.CallController?.Contact;

        public bool IsShowAddMembersPanel
        {
            get => this.isShowAddMembersPanel;
            set
            {
                this.isShowAddMembersPanel = value;
                this.OnPropertyChanged();
            }
        }

        public ICommand AcceptCommand { get; }

        public ICommand HangUpCommand { get; }

        public ICommand MuteCommand { get; }

        public ICommand CameraCommand { get; }
    }
}
