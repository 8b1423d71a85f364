/*
 * Reflection helpers for finding attributes, naming members and reading or setting field and
 * property values without knowing which of the two a member is.
 */
using System;
using System.Reflection;

namespace Melvezo
{
	public static class MemberInfoEx
	{
		/// <summary>
		/// Returns null when the attribute is absent; inherit decides whether ancestors' attributes
		/// count.
		/// </summary>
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
			// Gives, for example, "Melvezo.Logger.Log"; a member without a declaring type yields
			// just its name.
			return (member.DeclaringType != null ? member.DeclaringType.FullName + "." : string.Empty) + member.Name;
		}

		/// <summary>
		/// 필드나 프로퍼티에 값을 넣는 setter. 식 트리 컴파일 없이 리플렉션으로 넣습니다 (AOT 플랫폼에서도 돌도록).
		/// 필드도 쓸 수 있는 프로퍼티도 아니면 예외.
		/// </summary>
		public static Action<object, object> GetSetMemberValueFix(this MemberInfo member)
		{
			var field = member as FieldInfo;
			if (field != null)
			{
				// The delegate captures the FieldInfo, so each call does a reflection SetValue on
				// the given object.
				return (obj, value) => field.SetValue(obj, value);
			}

			var property = member as PropertyInfo;
			// A read-only property falls through to the exception.
			if (property != null && property.CanWrite)
			{
				return (obj, value) => property.SetValue(obj, value, null);
			}

			throw new ArgumentException("No settable field/property: " + member.DumpString());
		}

		public static bool IsVirtual(this PropertyInfo property)
		{
			// Judged by the getter, non-public included; a property without a getter reports
			// false.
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
			// Methods, events and other member kinds yield null.
			return property != null ? property.PropertyType : null;
		}
	}
}
