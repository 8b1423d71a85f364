/*
 * Wait signals that complete on the first call of an event. The constructor subscribes its private
 * Callback through adder, and that callback unsubscribes through remover, stores any arguments and
 * triggers the signal. The generic forms differ only in carrying one to three arguments as Arg1 to
 * Arg3, and Cancel also unsubscribes before the base cancel.
 */
using System;

namespace Melvezo
{
	/// <summary>
	/// 이벤트(델리게이트)가 불릴 때까지 기다리는 신호. adder 로 핸들러를 걸고, 불리면 remover 로 뗍니다.
	/// </summary>
	public class ChoreSignalDelegate : ChoreSignal
	{
		private readonly Action<Action> remover;

		public ChoreSignalDelegate(Action<Action> adder, Action<Action> remover_)
		{
			// Assigned before adder runs, so a callback raised during subscription can already
			// unsubscribe.
			remover = remover_;
			adder(Callback);
		}

		public override void Cancel()
		{
			// Each use of the Callback method group makes a new delegate, but delegates with an
			// equal target and method compare equal, so removal finds the subscribed handler.
			remover(Callback);
			base.Cancel();
		}

		private void Callback()
		{
			remover(Callback);
			Trigger();
		}
	}

	public class ChoreSignalDelegate<T1> : ChoreSignal
	{
		private readonly Action<Action<T1>> remover;

		public ChoreSignalDelegate(Action<Action<T1>> adder, Action<Action<T1>> remover_)
		{
			remover = remover_;
			adder(Callback);
		}

		public T1 Arg1 { get; private set; }

		public override void Cancel()
		{
			remover(Callback);
			base.Cancel();
		}

		private void Callback(T1 arg1)
		{
			remover(Callback);
			// Arguments are stored before Trigger, so whatever resumes sees them.
			Arg1 = arg1;
			Trigger();
		}
	}

	public class ChoreSignalDelegate<T1, T2> : ChoreSignal
	{
		private readonly Action<Action<T1, T2>> remover;

		public ChoreSignalDelegate(Action<Action<T1, T2>> adder, Action<Action<T1, T2>> remover_)
		{
			remover = remover_;
			adder(Callback);
		}

		public T1 Arg1 { get; private set; }

		public T2 Arg2 { get; private set; }

		public override void Cancel()
		{
			remover(Callback);
			base.Cancel();
		}

		private void Callback(T1 arg1, T2 arg2)
		{
			remover(Callback);
			Arg1 = arg1;
			Arg2 = arg2;
			Trigger();
		}
	}

	public class ChoreSignalDelegate<T1, T2, T3> : ChoreSignal
	{
		private readonly Action<Action<T1, T2, T3>> remover;

		public ChoreSignalDelegate(Action<Action<T1, T2, T3>> adder, Action<Action<T1, T2, T3>> remover_)
		{
			remover = remover_;
			adder(Callback);
		}

		public T1 Arg1 { get; private set; }

		public T2 Arg2 { get; private set; }

		public T3 Arg3 { get; private set; }

		public override void Cancel()
		{
			remover(Callback);
			base.Cancel();
		}

		private void Callback(T1 arg1, T2 arg2, T3 arg3)
		{
			remover(Callback);
			Arg1 = arg1;
			Arg2 = arg2;
			Arg3 = arg3;
			Trigger();
		}
	}
}
