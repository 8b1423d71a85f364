using System;
using Newtonsoft.Json;

namespace IxmeZa
{
	/// <summary>
	/// 0/1 로 적힌 값을 bool 로 읽습니다 (true/false 도 읽습니다). 쓸 때는 0/1.
	/// </summary>
	public class BoolFromIntJsonConverter : JsonConverter
	{
		public override bool CanConvert(Type type)
		{
			return type == typeof(bool);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue((bool)value ? 1 : 0);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Boolean)
			{
				return (bool)reader.Value;
			}
			return Convert.ToInt64(reader.Value) != 0;
		}
	}
}
