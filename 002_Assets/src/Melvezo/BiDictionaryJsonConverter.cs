/*
 * Serializes a BiDictionary as a JSON object holding its two inner maps, FirstToSecond and
 * SecondToFirst, which are read and written through reflection. Reading rebuilds the object by
 * deserializing each map as a plain Dictionary with the matching key and value types.
 */
using Newtonsoft.Json;
using Melvezo;
using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace Melvezo
{
	public class BiDictionaryJsonConverter : JsonConverter
	{
		public BiDictionaryJsonConverter()
		{
			// Empty
		}

		public override bool CanConvert(Type type)
		{
			return type.IsGenericOf(typeof(BiDictionary<,>));
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Both maps are written in full, so the JSON holds every pair twice, once in each
			// direction.
			object firstIntoSecond = Reflection.Get(value, "FirstToSecond");
			object secondIntoFirst = Reflection.Get(value, "SecondToFirst");

			writer.WriteStartObject();
			writer.WritePropertyName("FirstToSecond");
			serializer.Serialize(writer, firstIntoSecond);
			writer.WritePropertyName("SecondToFirst");
			serializer.Serialize(writer, secondIntoFirst);
			writer.WriteEndObject();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
			JsonSerializer serializer)
		{
			object instance = Activator.CreateInstance(objectType);

			Type[] genericArguments = objectType.GetGenericArguments();
			Type firstType = genericArguments[0];
			Type secondType = genericArguments[1];

			// FirstToSecond
			reader.Read();
			// ReadJson expects the property order that WriteJson produces. The first Read moves to
			// the property name and the second moves onto the map's opening token.
			reader.Read();
			object firstIntoSecond = serializer.Deserialize(reader, typeof(Dictionary<,>).MakeGenericType(firstType, secondType));
			
			// SecondToFirst
			reader.Read();
			reader.Read();
			object secondIntoFirst = serializer.Deserialize(reader, typeof(Dictionary<,>).MakeGenericType(secondType, firstType));
			
			// Footer
			reader.Read();
			
			// The maps are set exactly as deserialized, and nothing here checks that they mirror
			// each other.
			Reflection.Set(instance, "FirstToSecond", firstIntoSecond);
			Reflection.Set(instance, "SecondToFirst", secondIntoFirst);

			return instance;
		}
	}
}
