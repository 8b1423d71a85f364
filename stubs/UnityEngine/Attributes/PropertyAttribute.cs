// Stands in for the Unity engine: UnityEngine.PropertyAttribute, the base of attributes that draw a field in the inspector (no inspector here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
		public int order { get; set; }
	}
}
