/*
 * Reads, writes and invokes members by name through reflection on the object's runtime type,
 * looking at public and non-public, instance and static members. Get and Set try a field before a
 * property. All three methods log when nothing matches, and then return null or do nothing.
 */
using System.Reflection;

namespace Melvezo
{
	/// <summary>
	/// 이름으로 객체의 필드나 프로퍼티 값을 읽고 씁니다(KeyDataComponent, BiDictionaryJsonConverter).
	/// </summary>
	public static class Reflection
	{
		private const BindingFlags MemberFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		public static object Get(object obj, string memberName)
		{
			System.Type type = obj.GetType();

			// A field wins over a property of the same name. A property with no getter counts as
			// missing, and Set likewise skips a property with no setter.
			FieldInfo field = type.GetField(memberName, MemberFlags);
			if (field != null)
				return field.GetValue(obj);

			PropertyInfo property = type.GetProperty(memberName, MemberFlags);
			if (property != null && property.CanRead)
				return property.GetValue(obj, null);

			UnityEngine.Debug.Log("Reflection.Get(): No such Field/Property: " + type.Name + " / " + memberName);
			return null;
		}

		public static void Set(object obj, string memberName, object value)
		{
			System.Type type = obj.GetType();

			FieldInfo field = type.GetField(memberName, MemberFlags);
			if (field != null)
			{
				field.SetValue(obj, value);
				return;
			}

			PropertyInfo property = type.GetProperty(memberName, MemberFlags);
			if (property != null && property.CanWrite)
			{
				property.SetValue(obj, value, null);
				return;
			}

			UnityEngine.Debug.Log("Reflection.Set(): No such Field/Property: " + type.Name + " / " + memberName);
		}

		/// <summary>
		/// 이름으로 메서드를 부릅니다 (상속받은 protected 메서드도, 예: MemberwiseClone).
		/// </summary>
		public static object Invoke(object obj, string methodName, params object[] args)
		{
			System.Type type = obj.GetType();

			// GetMethod by name alone throws AmbiguousMatchException when the name is overloaded.
			// The args must match the method's parameters in count and type.
			MethodInfo method = type.GetMethod(methodName, MemberFlags);
			if (method != null)
				return method.Invoke(obj, args);

			UnityEngine.Debug.Log("Reflection.Invoke(): No such Method: " + type.Name + " / " + methodName);
			return null;
		}
	}
}
