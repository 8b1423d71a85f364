/*
 * This JSON converter handles any type assignable to T. When writing, it serializes the value with
 * its own serializer, not the one passed in, and adds a "$type" field holding the short class
 * name. When reading, it resolves that name inside T's namespace and deserializes into the
 * resolved type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Reflection;

namespace EvtaRel
{
    public class TypeHandlingConverter<T> : JsonConverter
    {
        private JsonSerializer serializer;
        public TypeHandlingConverter()
        {
            serializer = JsonSerializer.CreateDefault();
        }

        public TypeHandlingConverter(JsonSerializerSettings settings)
        {
            serializer = JsonSerializer.CreateDefault(settings);
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer_)
        {
            JObject o = JObject.FromObject(value, serializer);
            // The name is wrapped in single quotes so that JToken.Parse reads it as a JSON string.
            o.Add("$type", JToken.Parse(string.Format("'{0}'", value.GetType().Name)));
            o.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer_)
        {
            JObject o = JObject.Load(reader);

            string type = (string)o.Property("$type");
            string className = string.Format("{0}.{1}", typeof(T).Namespace, type);
            // Type.GetType with a name that has no assembly qualifier searches only the calling
            // assembly and the core library, so subtypes must live there and in T's namespace.
            Type typeOfSelf = Type.GetType(className);

            return o.ToObject(typeOfSelf);
        }
    }
}
