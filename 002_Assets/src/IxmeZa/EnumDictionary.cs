/*
 * Reads and writes EnumDictionary<,> as a JSON object whose only property is Raw, holding a
 * Dictionary of the same key and value types, read and set by reflection.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using Newtonsoft.Json;

namespace IxmeZa
{
	public class EnumDictionaryJsonConverter : JsonConverter
	{
		public override bool CanConvert(Type type)
		{
			return type.IsGenericOf(typeof(EnumDictionary<,>));
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var raw = Reflection.Get(value, "Raw");
			
			writer.WriteStartObject();
			writer.WritePropertyName("Raw");
			serializer.Serialize(writer, raw);
			writer.WriteEndObject();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Needs a parameterless constructor; Raw is then replaced with the deserialized
			// dictionary.
			var new_obj = Activator.CreateInstance(objectType);

			var generic_args = objectType.GetGenericArguments();
			var key_type = generic_args[0];
			var value_type = generic_args[1];

			var dict = typeof(Dictionary<,>).MakeGenericType(key_type, value_type);
			reader.Read();   // start object {
			reader.Read();   // Raw: <id>
			var obj = serializer.Deserialize(reader, dict);

			// Consumes the closing brace, so the input object must hold exactly the Raw property.
			reader.Read();
			Reflection.Set(new_obj, "Raw", obj);

			return new_obj;
		}
	}
}
