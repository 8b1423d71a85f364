using System.Collections;
using System.Collections.Generic;

namespace Melvezo
{
	/// <summary>
	/// 신호들 중 하나가 올 때까지 기다립니다. Chore 가 yield 하면 매 Update 마다 확인합니다. 먼저 온 신호는 Triggered.
	/// </summary>
	public class WaitForAny<T> : IEnumerator where T : ChoreSignal
	{
		private readonly List<T> signals;

		public WaitForAny(IEnumerable<T> signals_)
		{
			signals = new List<T>(signals_);
		}

		public T Triggered
		{
			get { return signals.Find(s => s.IsTriggered); }
		}

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return Triggered == null;
		}

		public void Reset()
		{
		}
	}
}
