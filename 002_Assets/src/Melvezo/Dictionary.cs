/*
 * Provides keyed lookups beyond a single Dictionary: a two-way map that keeps a forward and a
 * reverse dictionary in step, and nested maps addressed by two or three keys. The two-way map
 * updates both of its public tables in each of its Add and Remove methods, so code that writes
 * FirstToSecond or SecondToFirst directly goes around that pairing. The two- and three-key maps
 * create inner dictionaries lazily on first Add, and treat a null result from the outer
 * GetOrDefault as "nothing stored under this first key". The three-key map holds one two-key map
 * per first key and hands each operation down to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Melvezo
{
    public class BiDictionary<TFirst, TSecond> : IEnumerable<KeyValuePair<TFirst, TSecond>>
    {
        /// <summary>
        /// Both tables are public, so callers can read or change either one; the class keeps them
        /// paired only through its own methods.
        /// </summary>
        public Dictionary<TFirst, TSecond> FirstToSecond = new Dictionary<TFirst, TSecond>();
        public Dictionary<TSecond, TFirst> SecondToFirst = new Dictionary<TSecond, TFirst>();
        
        public BiDictionary()
        {
        }

        public bool Add(TFirst first, TSecond second)
        {
            // The reverse entry for the value previously paired with first is dropped before
            // overwriting, so re-adding first with a new second does not leave a stale entry.
            // Example: after Add(1,"a") then Add(1,"b"), SecondToFirst holds only "b"→1.
            TSecond oldSecond;
            if (FirstToSecond.TryGetValue(first, out oldSecond))
                SecondToFirst.Remove(oldSecond);
            bool alreadyHave = FirstToSecond.AddOrUpdate(first, second);
            SecondToFirst.AddOrUpdate(second, first);
            // Returns what AddOrUpdate reported for the forward table; the result of the reverse
            // update is not passed on.
            return alreadyHave;
        }

        public bool RemoveFirst(TFirst first)
        {
            // Reads the paired second before removing, so both directions can be cleared; an
            // unknown first returns false and changes nothing.
            if (FirstToSecond.ContainsKey(first))
            {
                var second = FirstToSecond[first];
                FirstToSecond.Remove(first);
                SecondToFirst.Remove(second);
                return true;
            }
            return false;
        }

        public bool RemoveSecond(TSecond second)
        {
            // Mirror of RemoveFirst, starting from the reverse table.
            if (SecondToFirst.ContainsKey(second))
            {
                var first = SecondToFirst[second];
                FirstToSecond.Remove(first);
                SecondToFirst.Remove(second);
                return true;
            }
            return false;
        }

        public bool ContainsFirst(TFirst first)
        {
            return FirstToSecond.ContainsKey(first);
        }

        public bool ContainsSecond(TSecond second)
        {
            return SecondToFirst.ContainsKey(second);
        }

        public bool TryGetValueFirst(TFirst first, out TSecond second)
        {
            return FirstToSecond.TryGetValue(first, out second);
        }

        public bool TryGetValueSecond(TSecond second, out TFirst first)
        {
            return SecondToFirst.TryGetValue(second, out first);
        }

        public TSecond GetOrDefaultByFirst(TFirst first)
        {
            return FirstToSecond.GetOrDefault(first);
        }

        public TFirst GetOrDefaultBySecond(TSecond second)
        {
            return SecondToFirst.GetOrDefault(second);
        }

        /// <summary>
        /// Plain indexer access, so an unknown key throws KeyNotFoundException; TryGetValueFirst or
        /// ToSecondOrDefault suit keys that may be missing.
        /// </summary>
        public TSecond ToSecond(TFirst first)
        {
            return FirstToSecond[first];
        }

        public TFirst ToFirst(TSecond second)
        {
            return SecondToFirst[second];
        }

        /// <summary>
        /// Same lookup as GetOrDefaultByFirst.
        /// </summary>
        public TSecond ToSecondOrDefault(TFirst first)
        {
            return FirstToSecond.GetOrDefault(first);
        }

        public TFirst ToFirstOrDefault(TSecond second)
        {
            return SecondToFirst.GetOrDefault(second);
        }

        public void Clear()
        {
            FirstToSecond.Clear();
            SecondToFirst.Clear();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumeration walks the forward table only, yielding first-to-second pairs.
            return FirstToSecond.GetEnumerator();
        }

        public IEnumerator<KeyValuePair<TFirst, TSecond>> GetEnumerator()
        {
            return FirstToSecond.GetEnumerator();
        }
    }

    /// <summary>
    /// Maps a pair of keys to a value as a dictionary of dictionaries; Raw is the outer level,
    /// keyed by the first key.
    /// </summary>
    public class Dictionary<TKey1, TKey2, TValue> : IEnumerable
    {
        public System.Collections.Generic.Dictionary<TKey1, System.Collections.Generic.Dictionary<TKey2, TValue>> Raw;

        /// <summary>
        /// Held so each inner dictionary created by Add compares second keys the same way; null
        /// gives the default comparer.
        /// </summary>
        System.Collections.Generic.IEqualityComparer<TKey2> secondKeyComparer;
        public Dictionary(System.Collections.Generic.IEqualityComparer<TKey1> firstKeyComparer_ = null, System.Collections.Generic.IEqualityComparer<TKey2> secondKeyComparer_ = null)
        {
            Raw = new System.Collections.Generic.Dictionary<TKey1, System.Collections.Generic.Dictionary<TKey2, TValue>>(firstKeyComparer_);
            secondKeyComparer = secondKeyComparer_;
        }

        /// <summary>
        /// Counts distinct first keys, not stored values: entries (a,x) and (a,y) give 1. Inner
        /// dictionaries emptied by Remove stay in Raw and still count.
        /// </summary>
        public int Count { get { return Raw.Count; } }

        public bool Add(TKey1 k1, TKey2 k2, TValue value)
        {
            // On first use of k1 the inner dictionary is created and registered, then value is
            // stored under k2 in it.
            var dict = Raw.GetOrDefault(k1);
            if (dict == null)
            {
                dict = new System.Collections.Generic.Dictionary<TKey2, TValue>(secondKeyComparer);
                Raw.Add(k1, dict);
            }
            return dict.AddOrUpdate(k2, value);
        }

		public bool Remove(TKey1 k1, TKey2 k2)
		{
            // Removes only the inner entry; the inner dictionary for k1 stays in Raw even if it
            // becomes empty.
            var dict = Raw.GetOrDefault(k1);
            if (dict == null)
                return false;
            return dict.Remove(k2);
        }

        public bool Contains(TKey1 k1, TKey2 k2)
        {
            var dict = Raw.GetOrDefault(k1);
            if (dict == null)
                return false;
            return dict.ContainsKey(k2);
        }

        public bool TryGetValue(TKey1 k1, TKey2 k2, out TValue value)
        {
            var dict = Raw.GetOrDefault(k1);
            if (dict == null)
            {
                // The out parameter must be assigned on every path, so it gets default(TValue)
                // when k1 has no inner dictionary.
                value = default(TValue);
                return false;
            }
            return dict.TryGetValue(k2, out value);
        }

        public TValue GetOrDefault(TKey1 k1, TKey2 k2)
        {
            var dict = Raw.GetOrDefault(k1);
            if (dict == null)
                return default(TValue);
            return dict.GetOrDefault(k2);
        }

        /// <summary>
        /// Hands back the live inner dictionary for k1, so changes made to it change this map.
        /// </summary>
        public System.Collections.Generic.Dictionary<TKey2, TValue> GetOrDefault(TKey1 k1)
        {
            return Raw.GetOrDefault(k1);
        }

        public void Clear()
        {
            Raw.Clear();
        }

        public int GetCount(TKey1 k1)
        {
            var dict = Raw.GetOrDefault(k1);
            // Number of second keys stored under k1, or 0 when k1 has no inner dictionary.
            return dict != null ? dict.Count : 0;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Yields pairs of first key and inner dictionary, not individual values.
            return Raw.GetEnumerator();
        }
    }
    
    /// <summary>
    /// Three-key version built from one two-key map per first key; those inner maps are created
    /// with the default comparers.
    /// </summary>
    public class Dictionary<TKey1, TKey2, TKey3, TValue> : IEnumerable
    {
        public System.Collections.Generic.Dictionary<TKey1, Dictionary<TKey2, TKey3, TValue>> Raw = new System.Collections.Generic.Dictionary<TKey1, Dictionary<TKey2, TKey3, TValue>>();

        public Dictionary()
        {
        }

        /// <summary>
        /// Counts first keys only, as in the two-key map.
        /// </summary>
        public int Count { get { return Raw.Count; } }

        public bool Add(TKey1 k1, TKey2 k2, TKey3 k3, TValue value)
        {
            var dict = Raw.GetOrDefault(k1);
            if (dict == null)
            {
                dict = new Dictionary<TKey2, TKey3, TValue>();
                Raw.Add(k1, dict);
            }
            return dict.Add(k2, k3, value);
        }

        public bool Remove(TKey1 k1, TKey2 k2, TKey3 k3)
        {
            var dict = Raw.GetOrDefault(k1);
            if (dict == null)
                return false;
            return dict.Remove(k2, k3);
        }

        public bool Contains(TKey1 k1, TKey2 k2, TKey3 k3)
        {
            var dict = Raw.GetOrDefault(k1);
            if (dict == null)
                return false;
            return dict.Contains(k2, k3);
        }

        public bool TryGetValue(TKey1 k1, TKey2 k2, TKey3 k3, out TValue value)
        {
            var dict = Raw.GetOrDefault(k1);
            if (dict == null)
            {
                value = default(TValue);
                return false;
            }
            return dict.TryGetValue(k2, k3, out value);
        }

        public TValue GetOrDefault(TKey1 k1, TKey2 k2, TKey3 k3)
        {
            var dict = Raw.GetOrDefault(k1);
            if (dict == null)
                return default(TValue);
            return dict.GetOrDefault(k2, k3);
        }

        public void Clear()
        {
            Raw.Clear();
        }

        public int GetCount(TKey1 k1)
        {
            var dict = Raw.GetOrDefault(k1);
            // The inner map's Count counts its own first keys, so this gives the number of
            // distinct second keys under k1.
            return dict != null ? dict.Count : 0;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Raw.GetEnumerator();
        }
    }
}
