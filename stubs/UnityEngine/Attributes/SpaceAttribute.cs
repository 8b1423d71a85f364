// Stands in for the Unity engine: UnityEngine.SpaceAttribute, an inspector/editor marker that does nothing at run time.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute() { }
		/// <summary>
		/// The height is dropped in this stub, unlike Unity, which keeps it in a height field.
		/// </summary>
		public SpaceAttribute(float height) { }
	}
}
