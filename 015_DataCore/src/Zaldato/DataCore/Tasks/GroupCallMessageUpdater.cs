/*
 * Merges synced group call fields into a stored group call message and saves it. Under a
 * per-instance lock, Update checks the sync version first and copies only the listed non-null
 * fields into a snapshot. The snapshot keeps the client's own in-call flag from the stored
 * message. After applying the snapshot, Update writes the message to the database if a field
 * changed or a version came with the data.
 */
using Zaldato.DataModel.Extension;
using CommonLogHelper = Zaldato.CommonLog.LogHelper;
using System;
using System.Linq;
using Zaldato.DataModel.Models.Messages;
using Zaldato.DataModel.Structs;
using Zaldato.DB;
using Zaldato.DB.Common;
using Newtonsoft.Json.Linq;

namespace Zaldato.DataCore.Tasks
{
    sealed class GroupCallMessageUpdater
    {
        private static readonly string[] SyncOwnedFields;
        /// <summary>
        /// Per instance, so calls on two different updaters do not wait for each other.
        /// </summary>
        private readonly object updateGate;

        static GroupCallMessageUpdater()
        {
            // is_current_user_in_call is this client's own state and is never taken from sync.
            SyncOwnedFields = new[] { "call_type", "call_duration", "conv_id", "conv_start_ts", "joining_members_count", "joined_members_count", "call_not_answered_uids" };
        }

        internal GroupCallMessageUpdater()
        {
            updateGate = new object();
        }

        /// <summary>
        /// Applies the synced imdata to the stored message and saves it. An older or repeated
        /// group_call_sync_ts changes nothing; true when the message changed.
        /// </summary>
        internal bool Update(GroupCallMessage stored, JObject imdata)
        {
            lock (updateGate)
            {
                // A missing version skips the check, so such data is applied however old it is.
                long? version = imdata.Value<long?>("group_call_sync_ts");
                if (version.HasValue && !stored.RecordGroupCallSyncVersion(version.Value))
                {
                    return false;
                }
                // Unlisted and null-valued properties are dropped and their snapshot values read
                // as null. For example, {"call_type":null,"conv_id":"a","x":1} keeps only conv_id.
                var synced = new JObject(imdata.Properties().Where(p => SyncOwnedFields.Contains(p.Name) && p.Value.Type != JTokenType.Null));
                var snapshot = new GroupCallSnapshot
                {
                    CallType = synced.Value<string>("call_type"),
                    CallDuration = synced.Value<long?>("call_duration"),
                    ConvId = synced.Value<string>("conv_id"),
                    ConvStartTimestamp = synced.Value<long?>("conv_start_ts"),
                    JoiningMembersCount = synced.Value<int?>("joining_members_count"),
                    JoinedMembersCount = synced.Value<int?>("joined_members_count"),
                    CallNotAnsweredUids = (synced["call_not_answered_uids"] as JArray)?.Values<string>().ToList(),
                    IsCurrentUserInCall = stored.IsCurrentUserInCall,
                };
                bool changed = stored.ApplySnapshot(snapshot);
                // A version that passed the check also causes a save, even when no field changed.
                if (changed || version.HasValue)
                {
                    var tr = DBMarket.Instance.Execute(DBActionTypes.Update, new ActionParamer { Target = stored });
                    // A failed save is only logged, and the method still returns whether the
                    // message changed.
                    if (tr.ResultType != Zaldato.DataModel.Enums.TaskResultTypes.Success)
                    {
                        CommonLogHelper.Warn("group call message " + stored.KeyID + " not saved: " + tr.Info);
                    }
                }
                return changed;
            }
        }
    }
}
