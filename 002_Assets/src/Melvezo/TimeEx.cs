namespace Melvezo
{
	/// <summary>
	/// 프레임워크가 쓰는 시간 (유니티 Time).
	/// </summary>
	public static class TimeEx
	{
		public static float RealtimeSinceStartup
		{
			get { return UnityEngine.Time.realtimeSinceStartup; }
		}

		public static float Time
		{
			get { return UnityEngine.Time.time; }
		}
	}
}
