using Zaldato.DataModel.Payload;
using Zaldato.DataModel.Message;
using Zaldato.DataModel.Extension;
using Zaldato.DataCore.MessageBuilder;
using Zaldato.DataCore.Database;
using CommonLogHelper = Zaldato.CommonLog.CommonLogManager;
using AnchorServerManager = Zaldato.ChannelNetwork.NetworkManager.Manager;

namespace Zaldato.DataCore.Tasks
{
    sealed class GroupCallMessageUpdater
    {
        /// <summary>
        /// Fields owned by sync; updates copy only these into a stored group call message.
        /// </summary>
        private static readonly string[] SyncOwnedFields;
        /// <summary>
        /// Serialises updates so concurrent edits to one message do not interleave.
        /// </summary>
        private readonly object updateGate;
    }
}
