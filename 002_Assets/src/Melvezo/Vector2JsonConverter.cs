/*
 * Json.NET converter that writes a Vector2 as an object with x and y members and reads one back.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// Vector2 를 {"x":..,"y":..} 로 읽고 씁니다.
	/// </summary>
	public class Vector2JsonConverter : JsonConverter
	{
		public override bool CanConvert(Type type)
		{
			return type == typeof(Vector2);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var v = (Vector2)value;
			writer.WriteStartObject();
			writer.WritePropertyName("x");
			writer.WriteValue(v.x);
			writer.WritePropertyName("y");
			writer.WriteValue(v.y);
			writer.WriteEndObject();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JObject obj = JObject.Load(reader);
			// JObject.Load reads the whole object, so member order and extra members are ignored.
			// A missing x or y makes the float cast fail.
			return new Vector2((float)obj["x"], (float)obj["y"]);
		}
	}
}
