using System;
using System.IO;
using DrasaBex;
using Newtonsoft.Json;

namespace ClientMV.Connect
{
	// JSON 메시지 안의 DocumentPatch: 004 의 바이너리 형식(DocumentPatch.Serialize)을 base64 문자열로 담습니다.
	public class DocumentPatchConverter : JsonConverter<DocumentPatch>
	{
		public override void WriteJson(JsonWriter writer, DocumentPatch value, JsonSerializer serializer)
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

		public override DocumentPatch ReadJson(JsonReader reader, Type objectType, DocumentPatch existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			byte[] bytes = Convert.FromBase64String((string)reader.Value);
			return new DocumentPatch(new BinaryReaderForCpp(new MemoryStream(bytes)));
		}
	}
}
