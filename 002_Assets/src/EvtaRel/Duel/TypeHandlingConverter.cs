/*
 * A Json.NET converter for T and its subtypes. On writing it adds the runtime type's short name as
 * "$type". On reading it resolves that name inside T's namespace and deserializes the object as
 * that type. Serialization goes through the converter's own serializer, built from default or
 * supplied settings, rather than the serializer passed in.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvtaRel.Duel
{
    public class TypeHandlingConverter<T> : JsonConverter
    {
        JsonSerializer serializer;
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
            JObject jObject = JObject.FromObject(value, serializer);
            // The name is wrapped in single quotes and parsed, which yields a JSON string token
            // such as "DefeatLeader".
            jObject.Add("$type", JToken.Parse(string.Format("'{0}'", value.GetType().Name)));
            jObject.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer_)
        {
            JObject jObject = JObject.Load(reader);
            string typeName = (string)jObject.Property("$type");
            // For example, T in EvtaRel.Duel.Objective with $type "DefeatLeader" gives
            // "EvtaRel.Duel.Objective.DefeatLeader". Type.GetType without an assembly name
            // searches only the calling assembly and the core library.
            string fullName = string.Format("{0}.{1}", typeof(T).Namespace, typeName);
            Type type = Type.GetType(fullName);
            return jObject.ToObject(type);
        }
    }
}
