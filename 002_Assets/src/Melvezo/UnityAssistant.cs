using System.Reflection;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 오브젝트의 어시스턴트 컴포넌트들(MessageReceiver 로 메시지를 넘겨주는 것들: UnityAssistantBase 류, AnimatorAnimation,
	/// SpineGraphicAssistant)을 한꺼번에 다룹니다.
	/// </summary>
	public static class UnityAssistant
	{
		private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public;

		/// <summary>
		/// 오브젝트에 붙은 어시스턴트들의 MessageReceiver 를 바꿉니다. (null 이면 받는 쪽을 지웁니다)
		/// </summary>
		/// <returns>바꾼 어시스턴트가 있으면 true</returns>
		public static bool SetReceiver(Component compo, object receiver)
		{
			bool set = false;
			foreach (Component component in compo.GetComponents<Component>())
			{
				if (component == null)
				{
					continue;
				}

				FieldInfo field = component.GetType().GetField("MessageReceiver", FLAGS);
				if (field != null && field.FieldType == typeof(object))
				{
					field.SetValue(component, receiver);
					set = true;
					continue;
				}

				PropertyInfo property = component.GetType().GetProperty("MessageReceiver", FLAGS);
				if (property != null && property.PropertyType == typeof(object) && property.CanWrite)
				{
					property.SetValue(component, receiver, null);
					set = true;
				}
			}
			return set;
		}
	}
}
