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
		/// 필드나 프로퍼티에 값을 씁니다.
		/// </summary>
		public static void SetValue(this MemberInfo member, object obj, object value)
		{
			var field = member as FieldInfo;
			if (field != null)
			{
				field.SetValue(obj, value);
				return;
			}
			((PropertyInfo)member).SetValue(obj, value, null);
		}

		/// <summary>
		/// 필드나 프로퍼티의 값을 읽습니다.
		/// </summary>
		public static object GetValue(this MemberInfo member, object obj)
		{
			var field = member as FieldInfo;
			return field != null ? field.GetValue(obj) : ((PropertyInfo)member).GetValue(obj, null);
		}

		public static bool HasAttribute<T>(this MemberInfo member) where T : Attribute
		{
			return member.IsDefined(typeof(T), true);
		}
	}
}
