using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvtaRel
{
	// 길드 채팅 항목 하나의 서버 JSON (GuildChatRow.itemJson). 순서 번호 외의 내용은 항목 종류마다 다릅니다.
	public class ChatItem
	{
		public long Index;

		// 항목 종류: system, notification, message, card_request, level_up
		public string Type;

		// 종류마다 다른 나머지 내용 (GuildChatItem 의 종류별 클래스가 읽습니다)
		[JsonExtensionData]
		public IDictionary<string, JToken> Content = new Dictionary<string, JToken>();

		// 시각(Timestamp)은 RawValue 하나(초)로 옵니다
		private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new CustomStructFieldConverter<DrasaBex.Timestamp, long>() } });

		public T Get<T>(string key)
		{
			JToken token;
			if (Content == null || !Content.TryGetValue(key, out token) || token.Type == JTokenType.Null)
			{
				return default(T);
			}
			return token.ToObject<T>(Serializer);
		}
	}
}
