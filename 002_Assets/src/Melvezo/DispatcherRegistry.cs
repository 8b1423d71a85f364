using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Melvezo
{
	/// <summary>
	/// [Handler] 메서드를 Dispatcher.Register 에 넘길 델리게이트로 만듭니다.
	/// </summary>
	public static class DispatcherRegistry
	{
		/// <summary>
		/// obj 의 method 를 같은 시그니처의 델리게이트(Action&lt;T&gt;, Func&lt;T, bool&gt;, Func&lt;T, IEnumerator&gt; ...)로 만듭니다.
		/// </summary>
		public static Delegate CreateHandler(object obj, MethodInfo method)
		{
			Type[] types = method.GetParameters().Select(p => p.ParameterType).Concat(new[] { method.ReturnType }).ToArray();
			Type delegateType = Expression.GetDelegateType(types);
			return Delegate.CreateDelegate(delegateType, obj, method);
		}

		/// <summary>
		/// 한 클래스의 [Handler] 메서드(디스패치 종류)를 받는 메시지 타입별로, 우선순위 순으로 모아 둔 것. (DispatchAgent)
		/// </summary>
		public class ClassInfo
		{
			public Type Type { get; private set; }

			public readonly Dictionary<Type, List<KeyValuePair<MethodInfo, HandlerAttribute>>> MessageToHandlers = new Dictionary<Type, List<KeyValuePair<MethodInfo, HandlerAttribute>>>();

			public ClassInfo(Type type)
			{
				Type = type;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var attr = method.GetAttribute<HandlerAttribute>(false);
						ParameterInfo[] parameters = method.GetParameters();
						if (attr == null || attr.Kind != DispatchKind.Dispatch || parameters.Length != 1 || !typeof(MessageBase).IsAssignableFrom(parameters[0].ParameterType))
						{
							continue;
						}

						var list = MessageToHandlers.GetOrNew(parameters[0].ParameterType);
						int index = list.FindLastIndex(h => h.Value.Priority <= attr.Priority);
						list.Insert(index + 1, new KeyValuePair<MethodInfo, HandlerAttribute>(method, attr));
					}
				}
			}
		}

		public static ClassInfo GetClassInfo(Type type)
		{
			return new ClassInfo(type);
		}
	}
}
