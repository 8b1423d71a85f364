/*
 * Builds Newtonsoft settings carrying the project's converters for Unity vectors and quaternions,
 * integer and float points and rects, 2D lists and BiDictionary. Every serializer made by Create
 * therefore handles these types.
 */
using Newtonsoft.Json;
using Melvezo;

namespace Melvezo
{
	public class MelvezoJsonSerializer
	{
		public MelvezoJsonSerializer()
		{
			// Empty
		}
		
		public static JsonSerializerSettings CreateSettings()
		{
			var settings = new JsonSerializerSettings();
			settings.Converters.Add(new Vector2JsonConverter());
			settings.Converters.Add(new Vector3JsonConverter());
			settings.Converters.Add(new Vector4JsonConverter());

			settings.Converters.Add(new QuaternionJsonConverter());
			
			settings.Converters.Add(new PointIJsonConverter());
			settings.Converters.Add(new PointFJsonConverter());
			settings.Converters.Add(new RectIJsonConverter());
			settings.Converters.Add(new RectFJsonConverter());

			settings.Converters.Add(new List2DJsonConverter());
			
			settings.Converters.Add(new BiDictionaryJsonConverter());
			
			return settings;
		}

		public static JsonSerializer Create()
		{
			// Fresh settings are built on each call, so serializers share no converter instances.
			return JsonSerializer.Create(CreateSettings());
		}
	}
}
