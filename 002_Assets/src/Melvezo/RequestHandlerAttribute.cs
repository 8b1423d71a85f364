using System;
using JetBrains.Annotations;

namespace Melvezo
{
	/// <summary>
	/// 요청(RequestBase) 하나를 인자로 받아 처리하고 Reply() 하는 메서드.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	[MeansImplicitUse(ImplicitUseKindFlags.Access)]
	public class RequestHandlerAttribute : HandlerAttribute
	{
		public RequestHandlerAttribute()
		{
		}

		public RequestHandlerAttribute(object filter)
			: base(filter)
		{
		}
	}
}
