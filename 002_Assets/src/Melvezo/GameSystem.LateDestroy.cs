using System.Collections.Generic;

namespace Melvezo
{
	// GameSystem 의 늦은 파괴: OnDestroy 에서 맡긴 정리를 그 프레임이 끝날 때 합니다 (그 프레임의 디스패치가 다 끝난 뒤).
	public static partial class GameSystem
	{
		private static readonly List<ILateDestroyed> lateDestroyed = new List<ILateDestroyed>();

		public static void LateDestroy(ILateDestroyed target)
		{
			if (target != null && lateDestroyed.Contains(target) == false)
				lateDestroyed.Add(target);
		}

		private static void FlushLateDestroyed()
		{
			if (lateDestroyed.Count == 0)
				return;

			var targets = lateDestroyed.ToArray();
			lateDestroyed.Clear();
			foreach (var target in targets)
				target.OnLateDestroyed();
		}
	}
}
