using System;
using System.IO;
using DrasaBex;
using Newtonsoft.Json;

namespace ClientMV.Connect
{
	// JSON 메시지 안의 DocumentTableResync(답의 resyncList): 004 의 바이너리 형식을 base64 문자열로 담습니다.
	public class DocumentTableResyncConverter : JsonConverter<DocumentTableResync>
	{
		public override void WriteJson(JsonWriter writer, DocumentTableResync value, JsonSerializer serializer)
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

		public override DocumentTableResync ReadJson(JsonReader reader, Type objectType, DocumentTableResync existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			byte[] bytes = Convert.FromBase64String((string)reader.Value);
			return new DocumentTableResync(new BinaryReaderForCpp(new MemoryStream(bytes)));
		}
	}
}
