using Zaldato.DataModel.Enums;
using Zaldato.ZalteLio.Models;

namespace Zaldato.Message.AV
{
    /// <summary>
    /// The one call the signalling knows of: with whom, under which conv id, and how far it got.
    /// AVCenter changes it under its lock; State is NONE while there is no call.
    /// </summary>
    public class AVSession
    {
        public static AVSession Instance { get; } = new AVSession();

        /// <summary>
        /// The buddy's uid, or the group's buid ("gid;").
        /// </summary>
        public string Buid { get; private set; }

        public string ConvId { get; internal set; }

        public bool IsGroup { get; private set; }

        public bool IsVideo { get; private set; }

        public bool IsInitiator { get; private set; }

        public AVStateEnum State { get; internal set; }

        /// <summary>
        /// The link statistics of the current call.
        /// </summary>
        public BaseAVLinkActionModel BaseCameraLinkActionModel { get; private set; } = new BaseAVLinkActionModel();

        internal void Begin(string buid, bool isGroup, bool isVideo, bool isInitiator, AVStateEnum state, string convId = null)
        {
            Buid = buid;
            IsGroup = isGroup;
            IsVideo = isVideo;
            IsInitiator = isInitiator;
            State = state;
            ConvId = convId;
            BaseCameraLinkActionModel = new BaseAVLinkActionModel
            {
                Buid = buid,
                ConvId = convId,
                IsGroup = isGroup ? 1 : 0,
                IsCaller = isInitiator ? 1 : 0,
                IsVideo = isVideo ? 1 : 0
            };
        }

        internal void Clear()
        {
            Begin(null, false, false, false, AVStateEnum.NONE);
        }
    }
}
