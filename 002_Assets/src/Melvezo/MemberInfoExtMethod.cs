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

		/// <summary>
		/// 필드나 프로퍼티의 값을 읽습니다.
		/// </summary>
		public static object GetValue(this MemberInfo member, object target)
		{
			var field = member as FieldInfo;
			if (field != null)
			{
				return field.GetValue(target);
			}
			var property = member as PropertyInfo;
			if (property != null)
			{
				return property.GetValue(target, null);
			}
			throw new ArgumentException(member.Name + " is neither a field nor a property");
		}
	}
}
