/*
 * Parses a two-level JSON object, from a file or a string, into nested dictionaries and looks
 * values up by an outer then an inner key. The private constructor means instances come only from
 * Load or Deserialize, and Load just reads the file text before passing it to Deserialize. Missing
 * keys give null rather than an exception.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel
{
    /// <summary>
    /// ゲームパラメータで使用しているパラメータ
    /// </summary>
    public class JsonSheet<TKey1, TKey2, TValue>
        where TValue : class
    {
        private readonly IDictionary<TKey1, IDictionary<TKey2, TValue>> dic;

        private JsonSheet(IDictionary<TKey1, IDictionary<TKey2, TValue>> dic)
        {
            this.dic = dic;
        }

        public IEnumerable<TKey1> Keys1
        {
            get { return this.dic.Keys; }
        }

        public IEnumerable<TValue> Values
        {
            // Flattens the values of every inner dictionary into one sequence, evaluated lazily on
            // each enumeration.
            get { return this.dic.SelectMany(x => x.Value.Select(y => y.Value)); }
        }

        public IEnumerable<TKey2> Keys2(TKey1 key1)
        {
            IDictionary<TKey2, TValue> dic2 = null;
            this.dic.TryGetValue(key1, out dic2);

            if (dic2 == null)
            {
                return null;
            }

            return dic2.Keys;
        }

        public TValue Get(TKey1 key1, TKey2 key2)
        {
            IDictionary<TKey2, TValue> dic2 = null;
            TValue value = default(TValue);

            if (this.dic.TryGetValue(key1, out dic2))
            {
                // A missing outer or inner key leaves value at its default, which is null since
                // TValue is a class.
                dic2.TryGetValue(key2, out value);
            }

            return value;
        }
        
        public static JsonSheet<TKey1, TKey2, TValue> Load(string path)
        {
            string json = File.ReadAllText(path);
            return Deserialize(json);
        }

        public static JsonSheet<TKey1, TKey2, TValue> Deserialize(string str)
        {
            return new JsonSheet<TKey1, TKey2, TValue>(JsonConvert.DeserializeObject<Dictionary<TKey1, IDictionary<TKey2, TValue>>>(str));
        }
    }
}
