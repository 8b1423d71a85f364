using System.Collections;
using System.Collections.Generic;

namespace Melvezo
{
	/// <summary>
	/// 게임 시간(Time.time, 시간 배율을 따름)으로 몇 초를 기다립니다. 매 Update 마다 확인하고, 끝나면 풀로 돌아갑니다.
	/// </summary>
	public class WaitForGameSecondPooled : IEnumerator
	{
		private static readonly List<WaitForGameSecondPooled> pool = new List<WaitForGameSecondPooled>();

		private float awakeTime;

		public static WaitForGameSecondPooled Spawn(float time)
		{
			WaitForGameSecondPooled wait = pool.Count > 0 ? pool.RemoveLast() : new WaitForGameSecondPooled();
			wait.awakeTime = UnityEngine.Time.time + time;
			return wait;
		}

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			if (UnityEngine.Time.time < awakeTime)
			{
				return true;
			}

			pool.Add(this);
			return false;
		}

		public void Reset()
		{
		}
	}
}
