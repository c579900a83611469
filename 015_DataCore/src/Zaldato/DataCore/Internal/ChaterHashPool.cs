/*
 * Keeps one shared ChaterModel per non-empty key in a process-wide concurrent dictionary. GetModel
 * only looks up. PullModel looks up or creates an empty record, reporting whether this call made
 * it. PushModel stores a given record unless the key is already pooled, and returns the pooled
 * instance, optionally after copying values onto it. Remove drops an entry and GetAllChaterModels
 * returns a list of the current records.
 */
using Zaldato.DataModel.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Attributes;

namespace Zaldato.DataCore.Internal
{
    internal static class ChaterHashPool
    {
        static ConcurrentDictionary<string, ChaterModel> _chaterDatas = new ConcurrentDictionary<string, ChaterModel>();

        internal static ChaterModel GetModel(string keyID)
        {
            ChaterModel m = null;
            // An empty or null key returns null instead of reaching the dictionary.
            if (!string.IsNullOrEmpty(keyID))
                _chaterDatas.TryGetValue(keyID, out m);
            return m;
        }

        internal static ChaterModel PullModel(string keyID, out bool isCreate)
        {
            isCreate = false;
            if (string.IsNullOrEmpty(keyID))
                return null;

            ChaterModel m = null;
            if (!_chaterDatas.TryGetValue(keyID, out m))
            {
                ChaterModel created = new ChaterModel();
                created.KeyID = keyID;
                // If another thread adds this key after the lookup above, its record is kept
                // and isCreate stays false.
                m = _chaterDatas.GetOrAdd(keyID, created);
                isCreate = ReferenceEquals(m, created);
            }
            return m;
        }



        internal static ChaterModel PushModel(ChaterModel m, bool update = false)
        {
            if (m != null && !string.IsNullOrEmpty(m.KeyID))
            {
                ChaterModel pooled;
                if (_chaterDatas.TryGetValue(m.KeyID, out pooled))
                {
                    if (update)
                        Update(pooled, m);
                    // Callers must continue with the returned instance; the one they passed is
                    // discarded when the key already exists.
                    m = pooled;
                }
                else
                {
                    ChaterModel added = _chaterDatas.GetOrAdd(m.KeyID, m);
                    // Another thread may have added the key since the lookup; the incoming values
                    // then go onto that winner.
                    if (update && !ReferenceEquals(added, m))
                        Update(added, m);
                    m = added;
                }
            }
            return m;
        }

        private static void Update(ChaterModel target, ChaterModel source)
        {
            if (target != null && source != null)
            {
                Type t = typeof(ChaterModel);
                var propertys = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                foreach (var property in propertys)
                {
                    // Properties marked UpdateIgnore and read-only properties are left untouched
                    // on the target.
                    if (property.GetCustomAttributes(typeof(UpdateIgnoreAttribute), false).Length == 0 && property.CanWrite)
                    {
                        object v = t.GetProperty(property.Name).GetValue(source, null);
                        // Null source values never overwrite, so an update cannot clear a field.
                        if (v != null)
                            property.SetValue(target, v, null);
                    }
                }
            }
        }

        internal static bool Remove(string keyID)
        {
            ChaterModel m = null;
            // Unlike the other methods, a null key here makes the dictionary throw
            // ArgumentNullException.
            return _chaterDatas.TryRemove(keyID, out m);
        }

        internal static IList<ChaterModel> GetAllChaterModels()
        {
            // The list is a snapshot of the keys present now, but it holds the same pooled
            // instances.
            return _chaterDatas.Values.ToList();
        }
    }
}
