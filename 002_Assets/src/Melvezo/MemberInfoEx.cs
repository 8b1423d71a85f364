using System;
using System.Reflection;

namespace Melvezo
{
	public static class MemberInfoEx
	{
		public static T GetAttribute<T>(this MemberInfo member, bool inherit) where T : Attribute
		{
			return Attribute.GetCustomAttribute(member, typeof(T), inherit) as T;
		}

		public static T GetAttribute<T>(this MemberInfo member) where T : Attribute
		{
			return Attribute.GetCustomAttribute(member, typeof(T)) as T;
		}

		public static string DumpString(this MemberInfo member)
		{
			return (member.DeclaringType != null ? member.DeclaringType.FullName + "." : string.Empty) + member.Name;
		}

		public static bool IsVirtual(this PropertyInfo property)
		{
			MethodInfo getter = property.GetGetMethod(true);
			return getter != null && getter.IsVirtual;
		}

		public static Type GetFieldOrPropertyType(this MemberInfo member)
		{
			var field = member as FieldInfo;
			if (field != null)
			{
				return field.FieldType;
			}

			var property = member as PropertyInfo;
			return property != null ? property.PropertyType : null;
		}
	}
}
