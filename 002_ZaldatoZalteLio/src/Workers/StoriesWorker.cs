using Zaldato.CommonHelper.Helpers;
using Zaldato.DataModel.Models;
using System;
using System.Diagnostics;
using static Zaldato.ZalteLio.Modules.AppStartModule;

namespace Zaldato.ZalteLio.Workers
{
    public class StoriesWorker : BaseWorker<StoriesWorker>
    {
        /// <summary>
        /// This lock guards the current story state.
        /// </summary>
        private object lockStory = new object();
        #region Static
        /// <summary>
        /// This is the same one-second deactivation delay as in AppServiveTimeWorker.
        /// </summary>
        private static TimeSpan tsDeactivatedDelay = TimeSpan.FromSeconds(1);
        #endregion
        private Stopwatch watch = new Stopwatch();
        private Story story = null;
        /// <summary>
        /// The default view source is Chat, although StoriesModule defaults its own source to
        /// RecentChat.
        /// </summary>
        private Modules.StoriesModule.SourceEnum viewSource = Modules.StoriesModule.SourceEnum.Chat;
    }
}
