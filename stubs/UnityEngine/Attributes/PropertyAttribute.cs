// Stands in for the Unity engine: UnityEngine.PropertyAttribute, the base of inspector property-drawer markers; does nothing at run time.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}
}
