using EvtaRel;
using Melvezo;

namespace ClientMV.UI
{
	/// <summary>
	/// 카드 상세 화면의 사용 안내. 이벤트 카드를 자세히 볼 때 Show 로 그 카드를 안내하고, 닫을 때 Hide 합니다.
	/// </summary>
	public class UseGuideModule : Module
	{
		public class Show : MessageBase
		{
			public CardDesc CardDesc;
		}

		public class Hide : MessageBase
		{
		}

		/// <summary> 지금 안내 중인 카드 (없으면 null) </summary>
		public CardDesc GuidedCard { get; private set; }

		[Handler]
		void OnHandle(Show msg)
		{
			GuidedCard = msg.CardDesc;
		}

		[Handler]
		void OnHandle(Hide msg)
		{
			GuidedCard = null;
		}
	}
}
