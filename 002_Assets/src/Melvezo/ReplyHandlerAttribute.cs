using System;
using JetBrains.Annotations;

namespace Melvezo
{
	/// <summary>
	/// RequestBase 하나를 받는 메서드를 그 요청의 답을 받는 핸들러로 표시합니다 (Reply() 로 불림).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	[MeansImplicitUse(ImplicitUseKindFlags.Access)]
	public class ReplyHandlerAttribute : HandlerAttribute
	{
		public ReplyHandlerAttribute()
		{
		}

		public ReplyHandlerAttribute(object filter) : base(filter)
		{
		}

		public override DispatchKind Kind
		{
			get { return DispatchKind.Reply; }
		}
	}
}
