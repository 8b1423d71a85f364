using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
<<<<<<< HEAD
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
=======
	/// Vector2 을 {"x":..,"y":..} 로 읽고 씁니다.
	/// </summary>
	public class Vector2JsonConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Vector2);
>>>>>>> hdata
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
<<<<<<< HEAD
			JObject obj = JObject.Load(reader);
			return new Vector2((float)obj["x"], (float)obj["y"]);
		}
=======
			var obj = JObject.Load(reader);
			return new Vector2((float)obj["x"], (float)obj["y"]);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var vector = (Vector2)value;
			writer.WriteStartObject();
			writer.WritePropertyName("x");
			writer.WriteValue(vector.x);
			writer.WritePropertyName("y");
			writer.WriteValue(vector.y);
			writer.WriteEndObject();
		}
>>>>>>> hdata
	}
}
