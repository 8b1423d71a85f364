using UnityEngine.Playables;

namespace Melvezo
{
	/// <summary>
	/// 유니티 버전마다 이름이 다른 Playable API 를 한 이름으로 부릅니다.
	/// </summary>
	public static class Compatible
	{
		public static void PlayablePlay<U>(this U playable) where U : struct, IPlayable
		{
			playable.Play();
		}

		public static void PlayablePause<U>(this U playable) where U : struct, IPlayable
		{
			playable.Pause();
		}
	}
}
