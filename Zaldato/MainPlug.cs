using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher.Base;

namespace Zaldato
{
    /// <summary>
    /// The program's own plug, the first in the hub (Manager.Plug): the shared views send through
    /// it, and it answers what they send to the main window.
    /// </summary>
    internal class MainPlug : BasePlug
    {
        internal MainWindow Window { get; set; }

        protected override void InitializeView()
        {
        }

        public override void OnAction(ActionTypes actionType, TaskResult e)
        {
        }

        public override void OnHandle(HandleTypes handleType, HandleParamer data)
        {
            // A contact picked in a search: its chat opens on the chats tab.
            if (handleType == HandleTypes.HANDLE_TABCHANGED)
            {
                Window?.ShowFirstTab();
                StartHandle(HandleTypes.OpenChatById, data);
            }
        }

        public override void Dispose()
        {
        }
    }
}
