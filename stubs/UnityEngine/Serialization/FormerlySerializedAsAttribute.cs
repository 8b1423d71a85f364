// Stands in for the Unity engine: UnityEngine.Serialization.FormerlySerializedAsAttribute, an inspector/editor marker that does nothing at run time.
using System;

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		/// <summary>
		/// The name is dropped here; Unity keeps it in oldName.
		/// </summary>
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}
