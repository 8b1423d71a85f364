// Stands in for the Unity engine: UnityEngine.Timeline.TrackBindingTypeAttribute, an editor marker on a track class (does nothing at run time).
using System;

namespace UnityEngine.Timeline
{
	[AttributeUsage(AttributeTargets.Class)]
	public class TrackBindingTypeAttribute : Attribute
	{
		public TrackBindingTypeAttribute(Type type) { }
	}
}
