/*
 * Adds a numeric Order to EnumImpl. The four relational operators and CompareTo compare only
 * Order, so two instances with equal Order compare as equal.
 */
using System;

namespace EvtaRel
{
	public abstract class OrderedEnumImpl<T> : EnumImpl<T>, IComparable<T> where T : OrderedEnumImpl<T>
	{
		public readonly int Order;
		protected OrderedEnumImpl(string name, int order) : base(name)
		{
			Order = order;
		}

		/// <summary>
		/// Both operands must be non-null. For example, GuildRank.Elder (2) &lt; GuildRank.CoLeader
		/// (3) is true.
		/// </summary>
		public static bool operator <(OrderedEnumImpl<T> x, OrderedEnumImpl<T> y) { return x.Order < y.Order; }
		public static bool operator <=(OrderedEnumImpl<T> x, OrderedEnumImpl<T> y) { return x.Order <= y.Order; }
		public static bool operator >(OrderedEnumImpl<T> x, OrderedEnumImpl<T> y) { return x.Order > y.Order; }
		public static bool operator >=(OrderedEnumImpl<T> x, OrderedEnumImpl<T> y) { return x.Order >= y.Order; }

		public int CompareTo(T other) { return Order.CompareTo(other.Order); }
	}
}
