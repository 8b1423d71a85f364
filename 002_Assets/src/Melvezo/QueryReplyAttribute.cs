using System;

namespace Melvezo
{
	/// <summary>
	/// 질의(QueryBase)의 필드 중 핸들러가 답으로 채우는 것.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class QueryReplyAttribute : Attribute
	{
	}
}
