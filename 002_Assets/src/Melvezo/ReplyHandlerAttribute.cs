using System;
using JetBrains.Annotations;

namespace Melvezo
{
	/// <summary>
	/// 이 객체를 ReplyAs 로 해서 보낸 요청의 응답을 받는 메서드. 요청 자신이 인자입니다.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	[MeansImplicitUse(ImplicitUseKindFlags.Access)]
	public class ReplyHandlerAttribute : HandlerAttribute
	{
		// 응답은 이 filter 로, ReplyAs 객체에만 디스패치됩니다. 그래서 요청이 디스패치될 때는 불리지 않습니다.
		public static readonly object ReplyFilter = DispatchKind.Reply;

		public ReplyHandlerAttribute()
			: base(ReplyFilter)
		{
		}
	}
}
