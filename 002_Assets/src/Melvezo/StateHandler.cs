using System;

namespace Melvezo
{
	/// <summary>
	/// 한 이벤트 타입의 FSM 핸들러들을 상태별로 가지고, 현재 상태의 핸들러만 부릅니다.
	/// </summary>
	public abstract class StateHandler
	{
		/// <returns>그 상태에 이미 핸들러가 있으면 false</returns>
		public abstract bool Add(int stateInt, Delegate handler);

		public abstract void Dispatch(int stateInt, object evt);
	}
}
