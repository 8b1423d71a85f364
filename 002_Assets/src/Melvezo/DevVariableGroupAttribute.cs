/*
 * Marks classes. It holds no data, so only its presence matters.
 */
using System;

namespace Melvezo
{
	[AttributeUsage(AttributeTargets.Class)]
	public class DevVariableGroupAttribute : Attribute
	{
		public DevVariableGroupAttribute()
		{
		}
	}
}
