/*
 * Serializes a Unity Gradient as two arrays, one of color keys and one of alpha keys, and rebuilds
 * it from the same shape. Writing walks the gradient's keys into JObjects. Reading loads the whole
 * object, turns each array entry back into a key struct, and applies both arrays with SetKeys.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace IxmeZa
{
	/// <summary>
	/// Gradient 를 {"colorKeys":[{"color":{"r","g","b","a"},"time"}..],"alphaKeys":[{"alpha","time"}..]} 로 읽고 씁니다.
	/// </summary>
	public class GradientJsonConverter : JsonConverter
	{
		public override bool CanConvert(Type type)
		{
			return type == typeof(Gradient);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var gradient = (Gradient)value;
			var colorKeys = new JArray();
			foreach (GradientColorKey key in gradient.colorKeys)
			{
				// Channels are written as the Color's float values, not as 0 to 255 bytes.
				var color = new JObject { { "r", key.color.r }, { "g", key.color.g }, { "b", key.color.b }, { "a", key.color.a } };
				colorKeys.Add(new JObject { { "color", color }, { "time", key.time } });
			}

			var alphaKeys = new JArray();
			foreach (GradientAlphaKey key in gradient.alphaKeys)
			{
				alphaKeys.Add(new JObject { { "alpha", key.alpha }, { "time", key.time } });
			}

			new JObject { { "colorKeys", colorKeys }, { "alphaKeys", alphaKeys } }.WriteTo(writer);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Loading the whole object first lets the two arrays be read in either order.
			JObject obj = JObject.Load(reader);
			var colorArray = (JArray)obj["colorKeys"];
			var alphaArray = (JArray)obj["alphaKeys"];

			var colorKeys = new GradientColorKey[colorArray.Count];
			for (int i = 0; i < colorKeys.Length; ++i)
			{
				JToken color = colorArray[i]["color"];
				colorKeys[i] = new GradientColorKey(new Color((float)color["r"], (float)color["g"], (float)color["b"], (float)color["a"]), (float)colorArray[i]["time"]);
			}

			var alphaKeys = new GradientAlphaKey[alphaArray.Count];
			for (int i = 0; i < alphaKeys.Length; ++i)
			{
				alphaKeys[i] = new GradientAlphaKey((float)alphaArray[i]["alpha"], (float)alphaArray[i]["time"]);
			}

			var gradient = new Gradient();
			// SetKeys fills a fresh Gradient, so settings other than keys, such as the blend mode,
			// keep their defaults.
			gradient.SetKeys(colorKeys, alphaKeys);
			return gradient;
		}
	}
}
