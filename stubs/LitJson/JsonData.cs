// Stands in for LitJSON (LitJson.JsonData): a JSON object, array or value; its keys, members and JSON text.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData
    {
        readonly JToken token;

        internal JsonData(JToken token)
        {
            this.token = token;
        }

        /// <summary>
        /// For a non-object, Keys is empty and the indexer throws KeyNotFoundException; LitJSON
        /// throws InvalidOperationException for both.
        /// </summary>
        public ICollection<string> Keys =>
            token is JObject obj ? obj.Properties().Select(p => p.Name).ToList() : new List<string>();

        public JsonData this[string key]
        {
            get
            {
                if (token is JObject obj && obj.TryGetValue(key, out var value)) return new JsonData(value);
                throw new KeyNotFoundException(key);
            }
        }

        public string ToJson()
        {
            return token.ToString(Formatting.None);
        }

        public override string ToString()
        {
            return token is JValue value ? value.ToString() : ToJson();
        }
    }
}
