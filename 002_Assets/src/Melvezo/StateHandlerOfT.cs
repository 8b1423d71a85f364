/*
 * Maps each state number to one Action<TEvent> and calls only the handler for the current state.
 * It casts the untyped handler and event that the base class API passes in.
 */
using System;
using System.Collections.Generic;

namespace Melvezo
{
	/// <summary>
	/// TEvent 를 받는 FSM 핸들러(Action&lt;TEvent&gt;)를 상태별로 가집니다.
	/// </summary>
	public class StateHandler<TEvent> : StateHandler
	{
		private readonly Dictionary<int, Action<TEvent>> stateIntToHandler = new Dictionary<int, Action<TEvent>>();

		public override bool Add(int stateInt, Delegate handler)
		{
			if (stateIntToHandler.ContainsKey(stateInt))
			{
				return false;
			}

			// The cast throws InvalidCastException if the delegate is not an Action<TEvent>.
			stateIntToHandler.Add(stateInt, (Action<TEvent>)handler);
			return true;
		}

		public override void Dispatch(int stateInt, object evt)
		{
			Action<TEvent> handler;
			// A state with no handler ignores the event.
			if (stateIntToHandler.TryGetValue(stateInt, out handler))
			{
				handler((TEvent)evt);
			}
		}
	}
}
