using Zaldato.CommonLog;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Extension;
using Zaldato.DataModel.Message;
using Zaldato.DataModel.Payload;
using System;
using System.Threading.Tasks;
using Zaldato.DataCore.Helper;
using Zaldato.DataCore.Database;
using Zaldato.DataCore.MessageBuilder;
using CommonLogHelper = Zaldato.CommonLog.CommonLogManager;
using Zaldato.ZalteLio;
using ChannelNetworkManager = Zaldato.ChannelNetwork.NetworkManager.Manager;
using EventBusLibrary;
using EventBusLibrary.Event;


namespace Zaldato.DataCore.Tasks
{
    internal sealed class ForMessageGapTask : BaseTask
    {
        private const string LogTag = "MessageGap";

        /// <summary>
        /// A timestamp of -1 asks for the full history rather than a range.
        /// </summary>
        private const long FetchAllTs = -1;
        /// <summary>
        /// Gaps are checked 20 conversations at a time, and fetched pages hold up to 100 messages.
        /// </summary>
        private const int CheckBatchSize = 20;
        private const int FetchPageSize = 100;

        private static ForMessageGapTask _instance;

        private readonly TaskFactory gapTaskFactory;
        private readonly object fetchLock = new object();

        /// <summary>
        /// isGapFetching and currentRequestParams are guarded by fetchLock so only one gap request
        /// runs at a time.
        /// </summary>
        private bool isGapFetching = false;
        /// <summary>
        /// The (start, end) range of the fetch in progress, used to recognise duplicate requests.
        /// </summary>
        private Tuple<long, long> currentRequestParams;

        private long currentRequestTime;
        private long appLaunchTime;

        /// <summary>
        /// Why a continuity check runs: at app startup or when the user leaves a conversation.
        /// </summary>
        private enum CheckContinuousScene
        {
            Startup,
            LeaveConversation,
        }
    }
}
