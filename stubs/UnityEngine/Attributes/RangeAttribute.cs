// Stands in for the Unity engine: UnityEngine.RangeAttribute, an inspector/editor marker that does nothing at run time.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}
