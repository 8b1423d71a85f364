/*
 * Converts UnityEngine.Color to and from a JSON object with float fields r, g, b and a, written in
 * that order.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace IxmeZa
{
    public class ColorJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type type)
        {
            return type == typeof(Color);
        }

        public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            var color = (Color)value;
            writer.WriteStartObject();
            writer.WritePropertyName("r");
            writer.WriteValue(color.r);
            writer.WritePropertyName("g");
            writer.WriteValue(color.g);
            writer.WritePropertyName("b");
            writer.WriteValue(color.b);
            writer.WritePropertyName("a");
            writer.WriteValue(color.a);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Reads by token position, not by property name, so it expects exactly r, g, b, a in that
        /// order, each a floating-point token that unboxes as double. Each property takes two
        /// Reads, one landing on the name and one on the value, and the last Read leaves the reader
        /// on the closing EndObject.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            reader.Read(); // Skip '{'
            reader.Read(); // Skip 'r' property
            Color color;
            color.r = (float)(double)reader.Value;
            reader.Read();
            reader.Read(); // Skip 'g' property
            color.g = (float)(double)reader.Value;
            reader.Read();
            reader.Read(); // Skip 'b' property
            color.b = (float)(double)reader.Value;
            reader.Read();
            reader.Read(); // Skip 'a' property
            color.a = (float)(double)reader.Value;
            reader.Read();
            return color;
        }
    }
}
