/*
 * A component holding serialized key/value entries, filled in the inspector; Get returns the
 * value of the first entry with the key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace fenladex
{
    public class ObjectMap<TKey, TValue> : MonoBehaviour
    {
        [Serializable]
        public class Entry
        {
            public TKey Key;
            public TValue Value;
        }

        public List<Entry> Entries = new List<Entry>();

        /// <summary>
        /// The value stored for the key, or default when no entry has it.
        /// </summary>
        public TValue Get(TKey key)
        {
            for (int i = 0; i < Entries.Count; i++)
            {
                if (EqualityComparer<TKey>.Default.Equals(Entries[i].Key, key))
                {
                    return Entries[i].Value;
                }
            }
            return default(TValue);
        }
    }
}
