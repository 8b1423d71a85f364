/*
 * Serializes any object with Json.NET so that all instance fields and properties, public and
 * non-public, are written together with their type names. ConvertToJson produces JSON text,
 * indented unless asked otherwise. ConvertToBase64Encoded writes the same contract as BSON and
 * returns it as a base64 string.
 */
using Newtonsoft.Json;

using Newtonsoft.Json.Serialization;

using System;

using System.Collections.Generic;

using System.Linq;

using System.Reflection;
using Newtonsoft.Json.Bson;
using System.IO;

namespace ClientMV
{
    public static class SerializeAllFields
    {
        public static string ConvertToJson(object o, bool indented = true)
        {
            var jsonSerializerSettings = new JsonSerializerSettings { ContractResolver = new AllFieldsContractResolver(), TypeNameHandling = TypeNameHandling.All };
            if (indented)
                jsonSerializerSettings.Formatting = Formatting.Indented;
            return JsonConvert.SerializeObject(o, jsonSerializerSettings);
        }
        public static string ConvertToBase64Encoded(object o, bool indented = true)
        {
            var jsonSerializerSettings = new JsonSerializer { ContractResolver = new AllFieldsContractResolver(), TypeNameHandling = TypeNameHandling.All };
            MemoryStream memoryStream = new MemoryStream();
            using (BsonWriter writer = new BsonWriter(memoryStream))

                jsonSerializerSettings.Serialize(writer, o);
            // MemoryStream.ToArray still returns the bytes after the writer's disposal closes the
            // stream.
            return Convert.ToBase64String(memoryStream.ToArray());
        }
    }

    public class AllFieldsContractResolver : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            // Properties and fields are listed through reflection regardless of visibility. Each
            // is then forced readable and writable, so private and read-only members are
            // serialized too.
            var props =
                type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .Select(p => base.CreateProperty(p, memberSerialization))
                .Union(type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .Select(f => base.CreateProperty(f, memberSerialization)))
                .ToList();
            props.ForEach(p => { p.Writable = true; p.Readable = true; });
            return props;
        }
    }
}
