namespace Melvezo
{
	/// <summary>
	/// 개발 중 확인용 단언. 조건이 거짓이면 Unity 로그에 남긴다.
	/// </summary>
	public static class DebugEx
	{
		public static void Assert(bool condition)
		{
			UnityEngine.Debug.Assert(condition);
		}
	}
}
