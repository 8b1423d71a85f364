using ClientMV.Protocol;

namespace ClientMV.Connect
{
	// 서버 API 의 클라이언트 쪽: 핸들러 카테고리 하나에 속성 하나. 각 핸들러의 ...Async 메서드가 요청을 보냅니다.
	public class SilvervineRPC
	{
		public ClientMV.Protocol.SilvervineRPC.CardHandler Card { get; private set; }
		public ClientMV.Protocol.SilvervineRPC.DeckHandler Deck { get; private set; }

		public SilvervineRPC(ISilvervineConnection connection)
		{
			Card = new ClientMV.Protocol.SilvervineRPC.CardHandler(connection);
			Deck = new ClientMV.Protocol.SilvervineRPC.DeckHandler(connection);
		}
	}
}
