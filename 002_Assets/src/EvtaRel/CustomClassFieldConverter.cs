/*
 * Json.NET converter for reference types that hold a single raw value. Writing serializes RawValue
 * in place of the object. Reading deserializes a TRaw and passes it to a public static
 * FromRawValue(TRaw) on T, which is found by reflection. Json null maps to null in both
 * directions.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;

namespace EvtaRel
{
	/// <summary>
	/// RawValue 하나로 저장되는 클래스(EnumImpl, QuestKey, ...)를 Json 값으로 읽고 쓴다. 읽을 때는 그 클래스의 정적 FromRawValue 를 쓴다.
	/// </summary>
	public class CustomClassFieldConverter<T, TRaw> : JsonConverter where T : class, DrasaBex.ICustomFieldType<TRaw>
	{
		public override bool CanConvert(Type objectType)
		{
			// Accepts T and any type derived from it.
			return typeof(T).IsAssignableFrom(objectType);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			serializer.Serialize(writer, ((T)value).RawValue);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			var rawValue = serializer.Deserialize<TRaw>(reader);
			// FlattenHierarchy lets a FromRawValue declared on a base class of T be found. The
			// lookup only matches a method with exactly one TRaw parameter.
			var fromRawValue = typeof(T).GetMethod("FromRawValue", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, null, new[] { typeof(TRaw) }, null);
			if (fromRawValue == null)
			{
				throw new JsonSerializationException(typeof(T).Name + " has no FromRawValue(" + typeof(TRaw).Name + ")");
			}
			return fromRawValue.Invoke(null, new object[] { rawValue });
		}
	}
}
