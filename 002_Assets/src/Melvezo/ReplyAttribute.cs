using System;

namespace Melvezo
{
	/// <summary>
	/// 요청(RequestBase)의 필드 중 [RequestHandler] 가 응답으로 채우는 것.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ReplyAttribute : Attribute
	{
	}
}
