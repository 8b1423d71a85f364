/*
 * Stores a class that implements ISerializable in JSON as one base64 string of its binary form.
 * Writing serializes the object through BinaryWriterForCpp into a memory stream. Reading decodes
 * the string and passes a BinaryReaderForCpp to the factory given at construction. JSON null maps
 * to a null object in both directions.
 */
using System;
using System.IO;
using DrasaBex;
using Newtonsoft.Json;

namespace ClientMV.Connect
{
	// JSON 메시지 안의 004 객체(DocumentPatch, DocumentTableResync): 004 의 바이너리 형식(Serialize)을 base64 문자열로 담습니다.
	public class Base64BinaryConverter<T> : JsonConverter<T> where T : class, ISerializable
	{
		/// <summary>
		/// Factory that builds a T from a reader placed at the start of the decoded bytes.
		/// </summary>
		private readonly Func<BinaryReaderForCpp, T> read;

		public Base64BinaryConverter(Func<BinaryReaderForCpp, T> read)
		{
			this.read = read;
		}

		public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			var stream = new MemoryStream();
			using (var w = new BinaryWriterForCpp(stream))
			{
				value.Serialize(w);
			}
			writer.WriteValue(Convert.ToBase64String(stream.ToArray()));
		}

		public override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			byte[] bytes = Convert.FromBase64String((string)reader.Value);
			return read(new BinaryReaderForCpp(new MemoryStream(bytes)));
		}
	}
}
