using System;
using JetBrains.Annotations;

namespace Melvezo
{
	/// <summary>
	/// 메시지 하나를 인자로 받는 메서드를 그 메시지의 핸들러로 표시합니다.
	/// Filter 가 있으면 같은 filter 로 디스패치된 메시지만 받고, Priority 가 낮은 핸들러가 먼저 불립니다.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	[MeansImplicitUse(ImplicitUseKindFlags.Access)]
	public class HandlerAttribute : Attribute
	{
		public object Filter;
		public int Priority = (int)HandlerPriority.Default;
		public bool Local { get; set; }

		public HandlerAttribute()
		{
		}

		public HandlerAttribute(object filter)
		{
			Filter = filter;
		}

		public HandlerAttribute(HandlerPriority priority)
		{
			Priority = (int)priority;
		}

		public HandlerAttribute(int priority)
		{
			Priority = priority;
		}

		public HandlerAttribute(object filter, HandlerPriority priority)
		{
			Filter = filter;
			Priority = (int)priority;
		}

		/// <summary>
		/// 핸들러를 부르는 방식 (Thread: 다른 스레드의 일). 여기서는 어떤 방식이든 디스패치한 곳에서 바로 부릅니다.
		/// </summary>
		public ChoreScheme Scheme = ChoreScheme.Default;

		public HandlerAttribute(ChoreScheme scheme)
		{
			Scheme = scheme;
		}

		/// <summary>
		/// 어떤 디스패치로 불리는지: 메시지(Dispatch), 요청(RequestHandler), 답(ReplyHandler).
		/// </summary>
		public virtual DispatchKind Kind
		{
			get { return DispatchKind.Dispatch; }
		}

		/// <summary>
		/// 이 속성대로 등록하는 방법 (델리게이트로 등록하는 FSM 이 씁니다).
		/// </summary>
		public HandlerDesc Desc
		{
			get { return new HandlerDesc((HandlerPriority)Priority, Scheme, Kind); }
		}
	}
}
