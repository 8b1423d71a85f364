/*
 * Wraps a dictionary deserialized from a JSON object with Json.NET and exposes it read-only. The
 * constructor is private, so instances come only from Load, which reads a file and passes its text
 * to Deserialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace EvtaRel
{
    public class JsonSheet<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>> where TValue : class
    {

        /// <summary>
        /// Never replaced after construction, and no member adds or removes entries.
        /// </summary>
        private readonly IDictionary<TKey, TValue> dic;

        private JsonSheet(IDictionary<TKey, TValue> dic)
        {
            this.dic = dic;
        }

        public IEnumerable<TKey> Keys
        {
            get { return this.dic.Keys; }
        }

        public IEnumerable<TValue> Values
        {
            get { return this.dic.Values; }
        }

        /// <summary>
        /// Returns null for a missing key instead of throwing, since TValue is restricted to
        /// reference types.
        /// </summary>
        public TValue Get(TKey key)
        {
            TValue value;
            this.dic.TryGetValue(key, out value);
            return value;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return this.dic.TryGetValue(key, out value);
        }

        /// <summary>
        /// Writes one line per entry to the console: the key, a tab, then the value serialized
        /// again as JSON.
        /// </summary>
        public void Dump()
        {
            foreach (var kvp in this.dic)
            {
                Console.WriteLine("{0}\t{1}", kvp.Key, JsonConvert.SerializeObject(kvp.Value));
            }
        }

        public static JsonSheet<TKey, TValue> Load(string path)
        {
            var str = File.ReadAllText(path);
            return Deserialize(str);
        }

        public static JsonSheet<TKey, TValue> Deserialize(string str)
        {
            // The JSON must be an object whose property names convert to TKey.
            return new JsonSheet<TKey, TValue>(JsonConvert.DeserializeObject<Dictionary<TKey, TValue>>(str));
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return this.dic.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.dic.GetEnumerator();
        }
    }
}
