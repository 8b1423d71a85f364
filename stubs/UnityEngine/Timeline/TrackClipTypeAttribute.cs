// Stands in for the Unity engine: UnityEngine.Timeline.TrackClipTypeAttribute, an editor marker on a track class (does nothing at run time).
using System;

namespace UnityEngine.Timeline
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class TrackClipTypeAttribute : Attribute
	{
		public TrackClipTypeAttribute(Type clipClass) { }
	}
}
