using System.Collections.Generic;

namespace Melvezo
{
	/// <summary>
	/// 여러 메시지(Kind 로 더한 타입과 filter) 중 먼저 디스패치된 것을 기다리는 신호. 받은 메시지는 Message, 그 filter 는 Filter.
	/// </summary>
	public class ChoreSignalMessages : ChoreSignal
	{
		private class Receiver<TMsg> where TMsg : MessageBase
		{
			public ChoreSignalMessages Signal;
			public object Filter;

			[Handler]
			private void Handler(TMsg msg)
			{
				Signal.Receive(msg, Filter);
			}
		}

		private readonly List<object> receivers = new List<object>();

		private Dispatcher dispatcher;

		public MessageBase Message { get; private set; }

		public object Filter { get; private set; }

		public ChoreSignalMessages()
		{
			IsSharable = true;
			dispatcher = GameSystem.Dispatcher;
		}

		public void Kind<T>(object filter, HandlerPriority priority) where T : MessageBase
		{
			Kind<T>(filter, (int)priority);
		}

		/// <summary>
		/// 기다릴 메시지 타입과 filter 를 더합니다. (받는 순서는 [Handler] 의 기본 우선순위)
		/// </summary>
		public void Kind<T>(object filter, int priority) where T : MessageBase
		{
			var receiver = new Receiver<T> { Signal = this, Filter = filter };
			receivers.Add(receiver);
			dispatcher.RegisterMethods(receiver, filter);
		}

		public override void Cancel()
		{
			Unregister();
			base.Cancel();
		}

		private void Receive(MessageBase msg, object filter)
		{
			if (IsTriggered)
			{
				return;
			}

			Message = msg;
			Filter = filter;
			Unregister();
			Trigger();
		}

		private void Unregister()
		{
			for (int i = 0; i < receivers.Count; ++i)
			{
				dispatcher.UnregisterMethods(receivers[i]);
			}
			receivers.Clear();
		}
	}

	/// <summary>
	/// T1, T2 중 먼저 온 메시지를 기다리는 신호.
	/// </summary>
	public class ChoreSignalMessages<T1, T2> : ChoreSignalMessages
		where T1 : MessageBase
		where T2 : MessageBase
	{
	}

	/// <summary>
	/// T1, T2, T3 중 먼저 온 메시지를 기다리는 신호.
	/// </summary>
	public class ChoreSignalMessages<T1, T2, T3> : ChoreSignalMessages
		where T1 : MessageBase
		where T2 : MessageBase
		where T3 : MessageBase
	{
	}
}
