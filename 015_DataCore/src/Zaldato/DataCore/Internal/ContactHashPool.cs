using Zaldato.DataModel.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Zaldato.DataModel.Attributes;

namespace Zaldato.DataCore.Internal
{
    /// <summary>
    /// One shared model per contact, group or file helper id, so every view of a contact sees the
    /// same object.
    /// </summary>
    internal static class ContactHashPool
    {
        static ConcurrentDictionary<string, HeadModel> _headDatas = new ConcurrentDictionary<string, HeadModel>();

        /// <summary>
        /// Null when the id is unknown or its model is not a T.
        /// </summary>
        internal static T GetModel<T>(string keyID) where T : HeadModel
        {
            HeadModel m = null;
            if (!string.IsNullOrEmpty(keyID))
                _headDatas.TryGetValue(keyID, out m);
            return m as T;
        }

        /// <summary>
        /// The pooled model of the id; an unknown id, or one pooled as another type, gets a new
        /// empty T and isCreate true.
        /// </summary>
        internal static T PullModel<T>(string keyID, out bool isCreate) where T : HeadModel, new()
        {
            isCreate = false;
            if (string.IsNullOrEmpty(keyID))
                return null;
            T created = null;
            HeadModel m = _headDatas.GetOrAdd(keyID, k => created = new T { KeyID = k });
            if (m is T pooled)
            {
                isCreate = ReferenceEquals(pooled, created);
                return pooled;
            }
            created = new T { KeyID = keyID };
            _headDatas[keyID] = created;
            isCreate = true;
            return created;
        }

        /// <summary>
        /// Pools m; when the id is already pooled as a T, m's stored values are copied into that
        /// model and it is returned instead, so callers should keep the result.
        /// </summary>
        internal static T PushModel<T>(T m) where T : HeadModel
        {
            if (m == null || string.IsNullOrEmpty(m.KeyID))
                return m;
            T old = _headDatas.GetOrAdd(m.KeyID, m) as T;
            if (old == null)
            {
                _headDatas[m.KeyID] = m;
                return m;
            }
            if (!ReferenceEquals(old, m))
                Update(old, m, old.GetType() == m.GetType() ? m.GetType() : typeof(T));
            return old;
        }

        internal static IList<HeadModel> GetAllHeadModels()
        {
            return _headDatas.Values.ToList();
        }

        internal static void Clear()
        {
            _headDatas.Clear();
        }

        /// <summary>
        /// Null values and UpdateIgnore or DBIgnore properties are not copied.
        /// </summary>
        private static void Update(HeadModel target, HeadModel source, Type t)
        {
            foreach (var property in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanWrite && property.CanRead && property.GetIndexParameters().Length == 0
                    && !property.IsDefined(typeof(UpdateIgnoreAttribute), true) && !property.IsDefined(typeof(DBIgnoreAttribute), true))
                {
                    object v = property.GetValue(source, null);
                    if (v != null)
                        property.SetValue(target, v, null);
                }
            }
        }
    }
}
