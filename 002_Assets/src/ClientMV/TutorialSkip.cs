using Melvezo;

namespace ClientMV
{
	/// <summary>
	/// 기능 표(FeatureMatrix)의 "TutorialSkip" 상태 이름. Off 이면 신규 유저에게 튜토리얼을 건너뛸지 묻습니다.
	/// </summary>
	public static class TutorialSkip
	{
		public const FeatureOption Off = FeatureOption.Disable;
	}
}
