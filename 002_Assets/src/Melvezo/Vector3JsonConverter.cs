/*
 * Json.NET converter that writes a Vector3 as an object with x, y and z members and reads that
 * shape back.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// Vector3 을 {"x":..,"y":..,"z":..} 로 읽고 씁니다.
	/// </summary>
	public class Vector3JsonConverter : JsonConverter
	{
		public override bool CanConvert(Type type)
		{
			return type == typeof(Vector3);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var v = (Vector3)value;
			// Members are always written in x, y, z order; (1, 2, 3) becomes an object with x 1, y
			// 2 and z 3.
			writer.WriteStartObject();
			writer.WritePropertyName("x");
			writer.WriteValue(v.x);
			writer.WritePropertyName("y");
			writer.WriteValue(v.y);
			writer.WritePropertyName("z");
			writer.WriteValue(v.z);
			writer.WriteEndObject();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Loading into a JObject first lets the members come in any order. A missing member
			// makes its float cast fail.
			JObject obj = JObject.Load(reader);
			return new Vector3((float)obj["x"], (float)obj["y"], (float)obj["z"]);
		}
	}
}
