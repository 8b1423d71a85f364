/*
 * Keeps an editable, key-sorted list of string key/value pairs in a ScriptableObject asset and
 * writes it out as a plain key=value text file. Mutating methods mark the asset dirty through
 * EditorUtilityAccess so edits are saved. Lookups are linear scans by exact key, and new keys are
 * placed with AddSorted to keep the list ordered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Melvezo
{
    public class ConfigAsset : ScriptableObject
    {
        [Serializable]
        public class KeyValue
        {
            public string Key;
            public string Value;
            /// <summary>
            /// Set true by the constructor; SaveTo does not write it.
            /// </summary>
            public bool   Overload;

            public KeyValue(string key, string value)
            {
                Key      = key;
                Value    = value;
                Overload = true;
            }
        }

        public List<KeyValue> KeyValues = new List<KeyValue>();

        /// <summary>
        /// An existing key is replaced in place without reordering, and the method returns false. A
        /// new key is inserted in sorted position, and it returns true. The asset is marked dirty
        /// in both cases.
        /// </summary>
        public bool Add(KeyValue kv)
        {
            EditorUtilityAccess.SetDirty(this);

            int index = KeyValues.FindIndex(e => e.Key == kv.Key);
            if (index != -1)
            {
                KeyValues[index] = kv;
                return false;
            }

            AddSorted(kv);
            return true;
        }

        public bool Add(string key, string value)
        {
            return Add(new KeyValue(key, value));
        }

        public bool Contain(string key)
        {
            return KeyValues.FindIndex(e => e.Key == key) != -1;
        }

        /// <summary>
        /// Fails without change if key is missing or newKey is already taken; otherwise the same
        /// entry is renamed and moved to its new sorted place.
        /// </summary>
        public bool Rename(string key, string newKey)
        {
            int index = KeyValues.FindIndex(e => e.Key == key);
            if (index == -1)
            {
                return false;
            }

            int newIndex = KeyValues.FindIndex(e => e.Key == newKey);
            if (newIndex != -1)
            {
                return false;
            }

            KeyValue kv = KeyValues[index];
            kv.Key = newKey;
            KeyValues.RemoveAt(index);
            AddSorted(kv);
            EditorUtilityAccess.SetDirty(this);
            return true;
        }

        /// <summary>
        /// Null both for a missing key and for a key whose value is null.
        /// </summary>
        public string Get(string key)
        {
            KeyValue kv = KeyValues.Find(e => e.Key == key);
            if (kv == null)
            {
                return null;
            }

            return kv.Value;
        }

        public bool Set(string key, string value)
        {
            KeyValue kv = KeyValues.Find(e => e.Key == key);
            if (kv == null)
            {
                return false;
            }

            kv.Value = value;
            EditorUtilityAccess.SetDirty(this);
            return true;
        }

        public bool GetOverload(string key)
        {
            KeyValue kv = KeyValues.Find(e => e.Key == key);
            if (kv == null)
            {
                return false;
            }

            return kv.Overload;
        }

        public bool SetOverload(string key, bool value)
        {
            KeyValue kv = KeyValues.Find(e => e.Key == key);
            if (kv == null)
            {
                return false;
            }

            kv.Overload = value;
            EditorUtilityAccess.SetDirty(this);
            return true;
        }

        public bool Remove(string key)
        {
            int index = KeyValues.FindIndex(e => e.Key == key);
            if (index == -1)
            {
                return false;
            }

            KeyValues.RemoveAt(index);
            EditorUtilityAccess.SetDirty(this);
            return true;
        }

        /// <summary>
        /// The first line is a header with the asset name, followed by one Key=Value line per entry
        /// in list order; Overload flags aren't written. Errors from File.WriteAllText propagate;
        /// otherwise it returns true.
        /// </summary>
        public bool SaveTo(string path)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("#### Generated from {0} ####", name);
            builder.AppendLine();

            for (int i = 0; i < KeyValues.Count; ++i)
            {
                KeyValue kv = KeyValues[i];

                builder.Append(kv.Key);
                builder.Append('=');
                builder.Append(kv.Value);
                builder.AppendLine();
            }

            File.WriteAllText(path, builder.ToString());
            return true;
        }

        /// <summary>
        /// Inserts before the first key that CompareTo ranks greater, or appends if none is
        /// greater. Example: keys a and c with new key b give index 1, so the list becomes a, b, c.
        /// The order holds only if the list was already sorted.
        /// </summary>
        private void AddSorted(KeyValue kv)
        {
            int index = KeyValues.FindIndex(e => e.Key.CompareTo(kv.Key) > 0);

            if (index == -1)
            {
                KeyValues.Add(kv);
                return;
            }

            KeyValues.Insert(index, kv);
        }
    }
}
