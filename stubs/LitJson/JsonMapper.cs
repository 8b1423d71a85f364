// Stands in for LitJSON (LitJson.JsonMapper): reads JSON text into a JsonData tree.
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            // Bad JSON throws Json.NET's JsonReaderException here, not LitJSON's JsonException.
            return new JsonData(JToken.Parse(json));
        }
    }
}
