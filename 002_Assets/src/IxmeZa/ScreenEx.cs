namespace IxmeZa
{
	using UnityEngine;

	/// <summary>
	/// 게임 화면 크기 도우미. UI 는 세로 720x1280 을 기준으로 만듭니다.
	/// </summary>
	public static class ScreenEx
	{
		// 캔버스 기준 해상도
		public static readonly Vector2 DEFAULT_SCREEN_SIZE = new Vector2(720f, 1280f);

		// 기준 해상도의 가로/세로 비
		public static readonly float DEFAULT_SCREEN_ASPECT = DEFAULT_SCREEN_SIZE.x / DEFAULT_SCREEN_SIZE.y;

		// 실제 게임 화면 크기
		public static Vector2 GetMainGameViewSize()
		{
			return new Vector2(Screen.width, Screen.height);
		}

		// 실제 게임 화면의 가로/세로 비
		public static float GetMainGameViewAspect()
		{
			Vector2 size = GetMainGameViewSize();
			return size.x / size.y;
		}
	}
}
