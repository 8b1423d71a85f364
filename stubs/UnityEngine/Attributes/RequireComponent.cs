// Stands in for the Unity engine: UnityEngine.RequireComponent, an inspector/editor marker that does nothing at run time.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { }
	}
}
