/*
 * Models a group call card whose state can change after it is created. Init reads call type,
 * duration, conversation id, start time, member counts, the current user's presence, a sync
 * version and the not-answered user ids from imdata. GetCardState turns duration, start time,
 * initiator status and that id list into Waiting, Talking, Ended or Missed, and the title, content
 * and icon properties are recomputed from it on each read. ApplySnapshot merges a partial
 * GroupCallSnapshot, refuses to move a finished card back to an active state, writes the supplied
 * fields into both imdata and Edata["imdata"], and raises change notifications.
 * RecordGroupCallSyncVersion keeps a version number that only increases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldato.CommonHelper;
using Zaldato.DataModel.Attributes;
using Zaldato.DataModel.Enums;
using Zaldato.Language.Properties;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataModel.Models.Messages
{
    /// <summary>
    /// Carries a partial update for ApplySnapshot, where a null or empty member means keep the
    /// current value. IsCurrentUserInCall is the exception: as a plain bool it is always applied,
    /// so a snapshot that leaves it out sets false.
    /// </summary>
    public sealed class GroupCallSnapshot
    {
        public string ConvBuid { get; set; }
        public string ConvId { get; set; }
        public string CallType { get; set; }
        public bool? IsVideo { get; set; }
        public long? CallDuration { get; set; }
        public long? ConvStartTimestamp { get; set; }
        public int? JoiningMembersCount { get; set; }
        public int? JoinedMembersCount { get; set; }
        public IEnumerable<string> CallNotAnsweredUids { get; set; }
        public bool IsCurrentUserInCall { get; set; }
        public long? TimestampNano { get; set; }
    }

    [DBIgnore, DBTypeName("MessageModel")]
    public class GroupCallMessage : MessageModel
    {
        private const string AudioChat = "audio_chat";
        private const string VideoChat = "video_chat";
        /// <summary>
        /// -1 means no sync version recorded yet, so the first RecordGroupCallSyncVersion with any
        /// value of 0 or more is accepted.
        /// </summary>
        private long groupCallSyncTs = -1;

        private string callType;
        private long callDuration;
        private string convId;
        private long convStartTimestamp;
        private int joiningMembersCount;
        private int joinedMembersCount;
        private bool isCurrentUserInCall;
        /// <summary>
        /// Never null: it starts empty and is only replaced by NormalizeUids results, which hold no
        /// empty or repeated ids.
        /// </summary>
        private IReadOnlyCollection<string> callNotAnsweredUids = new List<string>().AsReadOnly();
        /// <summary>
        /// Set only in Init. IsInitiator and the Missed check both need it, and both stay false
        /// when no current user was given.
        /// </summary>
        private string currentUserUid;

        public GroupCallMessage(MessageOrigin origin) : base(origin)
        {
            MessageContentType = MessageContentType.GroupCall;
        }

        public string CallType => callType;
        /// <summary>
        /// After Init, callType is exactly one of the two constants, so exactly one of IsAudio and
        /// IsVideo is true.
        /// </summary>
        public bool IsAudio => string.Equals(callType, AudioChat, StringComparison.Ordinal);
        public bool IsVideo => string.Equals(callType, VideoChat, StringComparison.Ordinal);
        public long CallDuration => callDuration;
        public string ConvId => convId;
        public long ConvStartTimestamp => convStartTimestamp;
        public int JoiningMembersCount => joiningMembersCount;
        public int JoinedMembersCount => joinedMembersCount;
        public bool IsCurrentUserInCall => isCurrentUserInCall;
        public long GroupCallSyncTs => groupCallSyncTs;
        public IReadOnlyCollection<string> CallNotAnsweredUids => callNotAnsweredUids;
        /// <summary>
        /// Compares the message's sender with the current user by exact ordinal match, and is false
        /// whenever the current user id is missing.
        /// </summary>
        public bool IsInitiator => !string.IsNullOrEmpty(currentUserUid) &&
                                   string.Equals(Sender_buid, currentUserUid, StringComparison.Ordinal);

        /// <summary>
        /// Recomputed on every read, so TitleText, ContentText and LastMessageIconType always
        /// follow the latest fields.
        /// </summary>
        public GroupCallCardState CardState => GetCardState(
            callDuration,
            convStartTimestamp,
            IsInitiator,
            callNotAnsweredUids,
            currentUserUid);

        public string TitleText
        {
            get
            {
                if (CardState == GroupCallCardState.Missed)
                {
                    return IsAudio ? Resources.MissedAudioCall : Resources.MissedVideoCall;
                }

                return IsAudio ? Resources.AudioCall : Resources.VideoCall;
            }
        }

        public string ContentText
        {
            get
            {
                // Ended falls to the default branch, as does any state not listed, and shows the
                // duration text from GetEndedContentText.
                switch (CardState)
                {
                    case GroupCallCardState.Waiting:
                        return IsInitiator ? Resources.GroupCallCalling : Resources.GroupCallWaiting;
                    case GroupCallCardState.Talking:
                        return Resources.GroupCallInCallTapToReturn;
                    case GroupCallCardState.Missed:
                        return Resources.CallLogCallBack;
                    default:
                        return GetEndedContentText();
                }
            }
        }

        public string LastMessageIconType
        {
            get
            {
                // Missed is checked before initiator status. The initiator can never be Missed,
                // because GetCardState requires a non-initiator for that state.
                if (CardState == GroupCallCardState.Missed)
                {
                    return IsVideo ? "groupCall_video_in_miss" : "groupCall_audio_in_miss";
                }

                if (IsInitiator)
                {
                    return IsVideo ? "groupCall_video_out" : "groupCall_audio_out";
                }

                return IsVideo ? "groupCall_video_in" : "groupCall_audio_in";
            }
        }

        /// <summary>
        /// Every key except call_type may be missing: numbers then default to 0, the in-call flag
        /// to false, the sync version to -1 and the id list to empty. A missing or unknown
        /// call_type throws FormatException.
        /// </summary>
        protected override void Init(User currentUser, bool isNew)
        {
            if (imdata == null)
            {
                throw new FormatException("Group call message is missing imdata.");
            }

            currentUserUid = currentUser?.Uid;
            callType = ValidateCallType(imdata.Value<string>("call_type"));
            callDuration = imdata.Value<long>("call_duration");
            convId = imdata.Value<string>("conv_id");
            convStartTimestamp = imdata.Value<long>("conv_start_ts");
            joiningMembersCount = ReadOptionalCount(imdata, "joining_members_count");
            joinedMembersCount = ReadOptionalCount(imdata, "joined_members_count");
            isCurrentUserInCall = imdata.Value<bool?>("is_current_user_in_call") ?? false;
            groupCallSyncTs = imdata.Value<long?>("group_call_sync_ts") ?? -1;
            // The as cast turns a missing or non-array value into null, which NormalizeUids maps
            // to an empty list.
            callNotAnsweredUids = NormalizeUids(imdata["call_not_answered_uids"] as JArray);
        }

        /// <summary>
        /// Accepts only versions strictly greater than the stored one and returns false otherwise.
        /// With 5 stored, 5 is refused, while 6 is stored and written to both JSON objects.
        /// </summary>
        public bool RecordGroupCallSyncVersion(long version)
        {
            if (version <= groupCallSyncTs)
            {
                return false;
            }

            groupCallSyncTs = version;
            // EnsurePersistedImData runs first because it creates imdata when null, so the next
            // line can index it.
            EnsurePersistedImData()["group_call_sync_ts"] = version;
            imdata["group_call_sync_ts"] = version;
            OnPropertyChanged(nameof(GroupCallSyncTs));
            return true;
        }

        public bool ApplySnapshot(GroupCallSnapshot snapshot)
        {
            if (snapshot == null)
            {
                throw new ArgumentNullException(nameof(snapshot));
            }

            var nextCallType = callType;
            // An explicit CallType wins over IsVideo, and an invalid one throws here before any
            // field has changed.
            if (!string.IsNullOrEmpty(snapshot.CallType))
            {
                nextCallType = ValidateCallType(snapshot.CallType);
            }
            else if (snapshot.IsVideo.HasValue)
            {
                nextCallType = snapshot.IsVideo.Value ? VideoChat : AudioChat;
            }

            var nextCallDuration = snapshot.CallDuration ?? callDuration;
            var nextConvId = string.IsNullOrEmpty(snapshot.ConvId) ? convId : snapshot.ConvId;
            var nextConvStartTimestamp = snapshot.ConvStartTimestamp ?? convStartTimestamp;
            var nextJoiningMembersCount = snapshot.JoiningMembersCount ?? joiningMembersCount;
            var nextJoinedMembersCount = snapshot.JoinedMembersCount ?? joinedMembersCount;
            // Taken as is, so a snapshot always overwrites the in-call flag.
            var nextIsCurrentUserInCall = snapshot.IsCurrentUserInCall;
            var nextNotAnsweredUids = snapshot.CallNotAnsweredUids == null
                ? callNotAnsweredUids
                : NormalizeUids(snapshot.CallNotAnsweredUids);
            // The next state uses the current initiator status and user id, because the snapshot
            // cannot change who sent the message or who the current user is.
            var nextCardState = GetCardState(
                nextCallDuration,
                nextConvStartTimestamp,
                IsInitiator,
                nextNotAnsweredUids,
                currentUserUid);

            // A finished card stays finished. A card Ended with call_duration 30000 ignores a
            // snapshot with duration -1, which would make it Waiting or Talking, and nothing is
            // written. Moving between Ended and Missed is still allowed, because both count as
            // terminal.
            if (IsTerminal(CardState) && !IsTerminal(nextCardState))
            {
                return false;
            }

            var callTypeChanged = !string.Equals(callType, nextCallType, StringComparison.Ordinal);
            var callDurationChanged = callDuration != nextCallDuration;
            var convIdChanged = !string.Equals(convId, nextConvId, StringComparison.Ordinal);
            var convStartTimestampChanged = convStartTimestamp != nextConvStartTimestamp;
            var joiningMembersCountChanged = joiningMembersCount != nextJoiningMembersCount;
            var joinedMembersCountChanged = joinedMembersCount != nextJoinedMembersCount;
            var isCurrentUserInCallChanged = isCurrentUserInCall != nextIsCurrentUserInCall;
            // SequenceEqual is order-sensitive, so the same ids in a different order count as a
            // change.
            var callNotAnsweredUidsChanged = !callNotAnsweredUids.SequenceEqual(nextNotAnsweredUids);

            // A snapshot that matches every current value returns false without touching imdata or
            // raising events.
            if (!callTypeChanged &&
                !callDurationChanged &&
                !convIdChanged &&
                !convStartTimestampChanged &&
                !joiningMembersCountChanged &&
                !joinedMembersCountChanged &&
                !isCurrentUserInCallChanged &&
                !callNotAnsweredUidsChanged)
            {
                return false;
            }

            callType = nextCallType;
            callDuration = nextCallDuration;
            convId = nextConvId;
            convStartTimestamp = nextConvStartTimestamp;
            joiningMembersCount = nextJoiningMembersCount;
            joinedMembersCount = nextJoinedMembersCount;
            isCurrentUserInCall = nextIsCurrentUserInCall;
            callNotAnsweredUids = nextNotAnsweredUids;

            // Fields are assigned before UpdateImData, which writes the new field values rather
            // than the snapshot's raw ones.
            UpdateImData(snapshot);
            NotifySnapshotApplied(
                callTypeChanged,
                callDurationChanged,
                convIdChanged,
                convStartTimestampChanged,
                joiningMembersCountChanged,
                joinedMembersCountChanged,
                isCurrentUserInCallChanged,
                callNotAnsweredUidsChanged);
            return true;
        }

        private static string ValidateCallType(string value)
        {
            // Requires an exact ordinal match, so a different letter case or a null value is
            // rejected.
            if (!string.Equals(value, AudioChat, StringComparison.Ordinal) &&
                !string.Equals(value, VideoChat, StringComparison.Ordinal))
            {
                throw new FormatException("Group call message has invalid call_type '" + (value ?? string.Empty) + "'.");
            }

            return value;
        }

        private static int ReadOptionalCount(JObject source, string propertyName)
        {
            var value = source?[propertyName];
            // An absent key and an explicit JSON null both give 0, and a null source also gives 0
            // through the ?. operator.
            return value == null || value.Type == JTokenType.Null ? 0 : value.Value<int>();
        }

        private static IReadOnlyCollection<string> NormalizeUids(JArray values)
        {
            // A null array yields an empty list, so callers never receive null.
            return values == null ? new List<string>().AsReadOnly() : NormalizeUids(values.Values<string>());
        }

        private static IReadOnlyCollection<string> NormalizeUids(IEnumerable<string> values)
        {
            var seen = new HashSet<string>(StringComparer.Ordinal);
            var normalized = new List<string>();
            // Drops null and empty ids and keeps only the first of any duplicates, in their
            // original order; ["a", "", "b", "a"] becomes ["a", "b"].
            foreach (var value in values ?? Enumerable.Empty<string>())
            {
                if (!string.IsNullOrEmpty(value) && seen.Add(value))
                {
                    normalized.Add(value);
                }
            }

            return normalized.AsReadOnly();
        }

        private static GroupCallCardState GetCardState(
            long duration,
            long startTimestamp,
            bool isInitiator,
            IEnumerable<string> notAnsweredUids,
            string userUid)
        {
            // A negative duration marks a call still in progress: the card is Waiting until a
            // positive start timestamp exists, and Talking after that.
            if (duration < 0)
            {
                return startTimestamp <= 0 ? GroupCallCardState.Waiting : GroupCallCardState.Talking;
            }

            // Missed needs a zero duration, a non-initiator and the current user in the
            // not-answered list. Duration 0 with the user listed gives Missed, while any positive
            // duration, or the initiator, gives Ended.
            if (duration == 0 &&
                !isInitiator &&
                !string.IsNullOrEmpty(userUid) &&
                notAnsweredUids.Contains(userUid, StringComparer.Ordinal))
            {
                return GroupCallCardState.Missed;
            }

            return GroupCallCardState.Ended;
        }

        private static bool IsTerminal(GroupCallCardState state)
        {
            return state == GroupCallCardState.Ended || state == GroupCallCardState.Missed;
        }

        private string GetEndedContentText()
        {
            // Through ContentText this is reached only in the Ended state, where duration is 0 or
            // more, so in practice this branch covers a zero duration.
            if (callDuration <= 0)
            {
                return IsInitiator ? Resources.CallLogCallAgain : Resources.CallLogCallBack;
            }

            var duration = FormatDuration(callDuration);
            // The joined count is appended only when positive. For 125000 ms with 3 joined, the
            // result is the minute-second text for 2 and 5, then " · ", then GroupCallJoinedCount
            // formatted with 3.
            if (joinedMembersCount <= 0)
            {
                return duration;
            }

            return duration + " · " + string.Format(Resources.GroupCallJoinedCount, joinedMembersCount);
        }

        /// <summary>
        /// Takes milliseconds, unlike CallLogMessage, which reads its duration as seconds.
        /// Sub-second remainders are dropped, so 500 ms shows "0" minutes.
        /// </summary>
        private static string FormatDuration(long durationMilliseconds)
        {
            var totalSeconds = durationMilliseconds / 1000;
            var minutes = totalSeconds / 60;
            var seconds = totalSeconds % 60;
            // 59940000 ms is exactly 999 minutes: anything longer shows "999+", while exactly 999
            // minutes still shows 999.
            if (durationMilliseconds > 59940000)
            {
                return string.Format(Resources.CallLogTimeMin, "999+");
            }

            if (minutes > 0 && seconds > 0)
            {
                return string.Format(Resources.CallLogTimeMinSec, minutes, seconds);
            }

            if (minutes > 0)
            {
                return string.Format(Resources.CallLogTimeMin, minutes);
            }

            if (seconds > 0)
            {
                return string.Format(Resources.CallLogTimeSec, seconds);
            }

            return string.Format(Resources.CallLogTimeMin, "0");
        }

        private void UpdateImData(GroupCallSnapshot snapshot)
        {
            var persistedImData = EnsurePersistedImData();
            // Only fields the snapshot supplied are written, each to both imdata and the persisted
            // copy, so keys it left out keep their stored values.
            if (!string.IsNullOrEmpty(snapshot.CallType) || snapshot.IsVideo.HasValue)
            {
                imdata["call_type"] = callType;
                persistedImData["call_type"] = callType;
            }

            if (snapshot.CallDuration.HasValue)
            {
                imdata["call_duration"] = callDuration;
                persistedImData["call_duration"] = callDuration;
            }

            if (!string.IsNullOrEmpty(snapshot.ConvId))
            {
                imdata["conv_id"] = convId;
                persistedImData["conv_id"] = convId;
            }

            if (snapshot.ConvStartTimestamp.HasValue)
            {
                imdata["conv_start_ts"] = convStartTimestamp;
                persistedImData["conv_start_ts"] = convStartTimestamp;
            }

            if (snapshot.JoiningMembersCount.HasValue)
            {
                imdata["joining_members_count"] = joiningMembersCount;
                persistedImData["joining_members_count"] = joiningMembersCount;
            }

            if (snapshot.JoinedMembersCount.HasValue)
            {
                imdata["joined_members_count"] = joinedMembersCount;
                persistedImData["joined_members_count"] = joinedMembersCount;
            }

            // Written unconditionally, matching ApplySnapshot, which always takes
            // IsCurrentUserInCall from the snapshot.
            imdata["is_current_user_in_call"] = isCurrentUserInCall;
            persistedImData["is_current_user_in_call"] = isCurrentUserInCall;

            if (snapshot.CallNotAnsweredUids != null)
            {
                // Each object gets its own JArray built from the normalized list.
                imdata["call_not_answered_uids"] = new JArray(callNotAnsweredUids);
                persistedImData["call_not_answered_uids"] = new JArray(callNotAnsweredUids);
            }
        }

        /// <summary>
        /// Creates imdata and Edata when missing. If Edata has no JObject under imdata, it stores a
        /// deep clone of the current imdata, so the persisted copy starts equal to the live one
        /// before fields are written to both.
        /// </summary>
        private JObject EnsurePersistedImData()
        {
            if (imdata == null)
            {
                imdata = new JObject();
            }

            if (Edata == null)
            {
                Edata = new JObject();
            }

            var persistedImData = Edata["imdata"] as JObject;
            if (persistedImData == null)
            {
                persistedImData = (JObject)imdata.DeepClone();
                Edata["imdata"] = persistedImData;
            }

            return persistedImData;
        }

        private void NotifySnapshotApplied(
            bool callTypeChanged,
            bool callDurationChanged,
            bool convIdChanged,
            bool convStartTimestampChanged,
            bool joiningMembersCountChanged,
            bool joinedMembersCountChanged,
            bool isCurrentUserInCallChanged,
            bool callNotAnsweredUidsChanged)
        {
            // A call type change also notifies IsAudio and IsVideo, which are derived from it.
            if (callTypeChanged)
            {
                OnPropertyChanged(nameof(CallType));
                OnPropertyChanged(nameof(IsAudio));
                OnPropertyChanged(nameof(IsVideo));
            }
            if (callDurationChanged)
            {
                OnPropertyChanged(nameof(CallDuration));
            }
            if (convIdChanged)
            {
                OnPropertyChanged(nameof(ConvId));
            }
            if (convStartTimestampChanged)
            {
                OnPropertyChanged(nameof(ConvStartTimestamp));
            }
            if (joiningMembersCountChanged)
            {
                OnPropertyChanged(nameof(JoiningMembersCount));
            }
            if (joinedMembersCountChanged)
            {
                OnPropertyChanged(nameof(JoinedMembersCount));
            }
            if (isCurrentUserInCallChanged)
            {
                OnPropertyChanged(nameof(IsCurrentUserInCall));
            }
            if (callNotAnsweredUidsChanged)
            {
                OnPropertyChanged(nameof(CallNotAnsweredUids));
            }

            // These four derive from several fields, so they are raised after every applied
            // snapshot, whichever field changed.
            OnPropertyChanged(nameof(CardState));
            OnPropertyChanged(nameof(TitleText));
            OnPropertyChanged(nameof(ContentText));
            OnPropertyChanged(nameof(LastMessageIconType));
        }
    }
}
