using Melvezo;

namespace ClientMV
{
	// 도전 (어드밴스드 아레나) 화면: 탭이 바뀌면 화면을 다시 그리라는 메시지 (ChallengeUIController, ArenaPreparationUIController 가 보냄)
	public static class AdvancedArenaScene
	{
		public class RefreshCall : MessageBase
		{
			public int CurrentIndex { get; set; }
		}
	}
}
