using System;

namespace Melvezo
{
	/// <summary>
	/// Begin~() 비동기 호출의 AsyncCallback 으로 넘기면, 다른 스레드에서 콜백이 불린 뒤 메인 스레드의 Update 에서 Chore 가 다시 돕니다.
	/// </summary>
	public class ChoreSignalAsyncCallback : ChoreSignal
	{
		public IAsyncResult Result { get; private set; }

		public ChoreSignalAsyncCallback()
		{
			SyncRequired = true;
		}

		private void Callback(IAsyncResult result)
		{
			Result = result;
			Trigger();
		}

		public static implicit operator AsyncCallback(ChoreSignalAsyncCallback signal)
		{
			return signal.Callback;
		}
	}
}
