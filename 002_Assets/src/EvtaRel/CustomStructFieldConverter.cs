/*
 * Struct version of the raw-value converter. It writes RawValue and rebuilds the value through a
 * public static FromRawValue(TRaw) on T. Both T and Nullable<T> fields are handled.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;

namespace EvtaRel
{
	/// <summary>
	/// RawValue 하나로 저장되는 구조체(EpochDate, ...)를 Json 값으로 읽고 쓴다. 읽을 때는 그 구조체의 정적 FromRawValue 를 쓴다.
	/// </summary>
	public class CustomStructFieldConverter<T, TRaw> : JsonConverter where T : struct, DrasaBex.ICustomFieldType<TRaw>
	{
		public override bool CanConvert(Type objectType)
		{
			// T? is listed so that nullable fields also use this converter. ReadJson still looks
			// up FromRawValue on T either way.
			return objectType == typeof(T) || objectType == typeof(T?);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// A null value reaches this method only for a T? that holds no value, and it is
			// written as Json null.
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
				// Json null becomes null for a T? target but default(T) for a plain T, because a
				// struct cannot hold null.
				return objectType == typeof(T?) ? (object)null : default(T);
			}
			var rawValue = serializer.Deserialize<TRaw>(reader);
			// Without FlattenHierarchy, only a FromRawValue declared on T itself is found.
			var fromRawValue = typeof(T).GetMethod("FromRawValue", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(TRaw) }, null);
			if (fromRawValue == null)
			{
				throw new JsonSerializationException(typeof(T).Name + " has no FromRawValue(" + typeof(TRaw).Name + ")");
			}
			return fromRawValue.Invoke(null, new object[] { rawValue });
		}
	}
}
