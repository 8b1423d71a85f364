using System;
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
	}
}
