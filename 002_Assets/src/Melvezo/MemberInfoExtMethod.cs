using System;
using System.Reflection;

namespace Melvezo
{
	public static class MemberInfoExtMethod
	{
		/// <summary>
		/// type 에 선언된 멤버인지 (상속받은 것이 아니라).
		/// </summary>
		public static bool IsDeclaredOn(this MemberInfo member, Type type)
		{
			return member.DeclaringType == type;
		}
	}
}
