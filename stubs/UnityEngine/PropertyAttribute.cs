// Stands in for the Unity engine: UnityEngine.PropertyAttribute, the base of inspector attributes that have a custom
// drawer. No inspector here: the attribute only marks the field.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}
}
