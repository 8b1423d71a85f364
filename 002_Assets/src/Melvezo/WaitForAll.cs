using System.Collections;
using System.Collections.Generic;

namespace Melvezo
{
	/// <summary>
	/// 신호들이 모두 올 때까지 기다립니다. Chore 가 yield 하면 아직 오지 않은 신호를 차례로 기다립니다.
	/// </summary>
	public class WaitForAll<T> : IEnumerator where T : ChoreSignal
	{
		private readonly List<T> signals;

		private ChoreSignal current;

		public WaitForAll(IEnumerable<T> signals_)
		{
			signals = new List<T>(signals_);
		}

		public bool IsTriggered
		{
			get { return signals.TrueForAll(s => s.IsTriggered); }
		}

		public object Current
		{
			get { return current; }
		}

		public bool MoveNext()
		{
			current = signals.Find(s => !s.IsTriggered);
			return current != null;
		}

		public void Reset()
		{
		}
	}
}
