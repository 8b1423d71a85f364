using System;

namespace Melvezo
{
	/// <summary>
	/// 질의를 처리한 쪽이 채워 돌려주는 필드.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class QueryReplyAttribute : Attribute
	{
	}
}
