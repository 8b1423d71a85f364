namespace Melvezo
{
	/// <summary>
	/// 요청을 보내고 그 답을 기다리는 신호. 답이 채워진 요청은 Request.
	/// </summary>
	public class ChoreSignalReply<T> : ChoreSignal where T : RequestBase
	{
		// 요청의 ReplyAs 가 되어 [ReplyHandler] 로 답을 받는 객체.
		private class Receiver
		{
			public ChoreSignalReply<T> Signal;

			[ReplyHandler]
			private void Handler(T req)
			{
				Signal.Receive();
			}
		}

		private Receiver receiver;

		public T Request { get; private set; }

		public ChoreSignalReply(T req, object filter = null)
		{
			IsSharable = true;
			Request = req;
			receiver = new Receiver { Signal = this };
			GameSystem.Dispatcher.RegisterMethods(receiver);
			GameSystem.Dispatcher.Request(req, receiver, filter);
		}

		public override void Cancel()
		{
			Unregister();
			base.Cancel();
		}

		private void Receive()
		{
			if (IsTriggered)
			{
				return;
			}

			Unregister();
			Trigger();
		}

		private void Unregister()
		{
			if (receiver != null)
			{
				GameSystem.Dispatcher.UnregisterMethods(receiver);
				receiver = null;
			}
		}
	}
}
