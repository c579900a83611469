namespace Zaldato.Message.AV.Views
{
    /// <summary>
    /// The group call's window: every member's tile and the call's buttons.
    /// </summary>
    public partial class GroupCallWindow : CallWindow
    {
        public GroupCallWindow()
        {
            base.Init(WindowTypeEnum.GroupCall, new GroupVideoViewModel());
            InitializeComponent();
        }
    }
}
