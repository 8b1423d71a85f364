/*
 * Marks fields. It holds no data, so only its presence matters.
 */
using System;

namespace Melvezo
{
	[AttributeUsage(AttributeTargets.Field)]
	public class DevVariableSeparatorAttribute : Attribute
	{
		public DevVariableSeparatorAttribute()
		{
		}
	}
}
