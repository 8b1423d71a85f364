using Melvezo;

namespace ClientMV
{
	/// <summary>
	/// 부스터 티켓 (유저 문서의 BoosterTicket 표). 테스트 메뉴가 티켓을 받은 뒤 UseTicketCall 로 쓰게 한다.
	/// 프로토콜에는 티켓을 여는 호출이 없어 (Testing.AddAndUseBoosterTicket 뿐) 이 판에서 이 메시지를 받아 처리하는 곳은 없다.
	/// </summary>
	public class BoosterModule : Module
	{
		public class UseTicketCall : MessageBase
		{
			public string DisplayName;
			public string TicketName;
		}
	}
}
