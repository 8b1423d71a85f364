/*
 * Tags a method with a name that is set once by the constructor; MeansImplicitUse stops JetBrains
 * tools from reporting the method as unused.
 */
using System;
using JetBrains.Annotations;

namespace Melvezo
{
	[AttributeUsage(AttributeTargets.Method)]
	[MeansImplicitUse(ImplicitUseKindFlags.Access)]
	public class ClickBindAttribute : Attribute
	{
		public ClickBindAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
