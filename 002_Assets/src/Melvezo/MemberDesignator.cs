/*
 * Turns a lambda such as () => obj.Member into a target object plus a MemberInfo, then reads or
 * writes that member by reflection. Create evaluates the owning expression once, so later Get and
 * Set keep acting on that same instance even if the variable is later reassigned.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Melvezo
{
	/// <summary>
	/// () => obj.Member 식으로 가리킨 필드나 프로퍼티를 읽고 씁니다.
	/// </summary>
	public static class MemberDesignator
	{
		public static MemberDesignator<T> Create<T>(Expression<Func<T>> exp)
		{
			var member = exp.Body as MemberExpression;
			if (member == null)
			{
				throw new ArgumentException("MemberDesignator.Create(): Not a field or property: " + exp);
			}

			// For a static member there is no owner expression and the target stays null; for ()
			// => player.Hp the compiled lambda returns the player instance.
			object target = member.Expression == null ? null : Expression.Lambda(member.Expression).Compile().DynamicInvoke();
			return new MemberDesignator<T>(target, member.Member);
		}
	}

	public class MemberDesignator<T>
	{
		private readonly object target;

		private readonly MemberInfo member;

		public MemberDesignator(object target_, MemberInfo member_)
		{
			target = target_;
			member = member_;
		}

		public T Get()
		{
			var field = member as FieldInfo;
			return (T)(field != null ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target, null));
		}

		public void Set(T value)
		{
			var field = member as FieldInfo;
			if (field != null)
			{
				field.SetValue(target, value);
			}
			else
			{
				((PropertyInfo)member).SetValue(target, value, null);
			}
		}
	}
}
