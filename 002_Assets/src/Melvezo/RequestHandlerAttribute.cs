using System;
using JetBrains.Annotations;

namespace Melvezo
{
	/// <summary>
	/// RequestBase 하나를 받는 메서드를 그 요청의 핸들러로 표시합니다 (Request() 로 불림).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	[MeansImplicitUse(ImplicitUseKindFlags.Access)]
	public class RequestHandlerAttribute : HandlerAttribute
	{
		public RequestHandlerAttribute()
		{
		}

		public RequestHandlerAttribute(object filter) : base(filter)
		{
		}

		public override DispatchKind Kind
		{
			get { return DispatchKind.Request; }
		}
	}
}
