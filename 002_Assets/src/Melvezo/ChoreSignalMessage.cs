namespace Melvezo
{
	/// <summary>
	/// 메시지 하나가 디스패치될 때까지 기다리는 신호. 받은 메시지는 Message.
	/// </summary>
	public class ChoreSignalMessage<T> : ChoreSignal where T : MessageBase
	{
		// 디스패처에 [Handler] 로 등록되어 메시지를 받는 객체.
		private class Receiver<TMsg> where TMsg : T
		{
			public ChoreSignalMessage<T> Signal;

			[Handler]
			private void Handler(TMsg msg)
			{
				Signal.Receive(msg);
			}
		}

		private object receiver;

		private Dispatcher dispatcher;

		public T Message { get; private set; }

		public object Filter { get; private set; }

		public ChoreSignalMessage()
		{
			IsSharable = true;
		}

		public void Kind<TMsg>(object filter, HandlerPriority priority) where TMsg : T
		{
			Kind<TMsg>(filter, (int)priority);
		}

		/// <summary>
		/// 기다릴 메시지 타입과 filter. 한 번 받으면 등록을 풉니다. (받는 순서는 [Handler] 의 기본 우선순위)
		/// </summary>
		public void Kind<TMsg>(object filter, int priority) where TMsg : T
		{
			Filter = filter;
			dispatcher = GameSystem.Dispatcher;
			receiver = new Receiver<TMsg> { Signal = this };
			dispatcher.RegisterMethods(receiver, filter);
		}

		public override void Cancel()
		{
			Unregister();
			base.Cancel();
		}

		private void Receive(T msg)
		{
			if (IsTriggered)
			{
				return;
			}

			Message = msg;
			Unregister();
			Trigger();
		}

		private void Unregister()
		{
			if (receiver != null)
			{
				dispatcher.UnregisterMethods(receiver);
				receiver = null;
			}
		}
	}
}
