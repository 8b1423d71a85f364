// Stands in for the Unity engine: UnityEngine.Timeline.TrackColorAttribute, an editor marker on a track class (does nothing at run time).
using System;

namespace UnityEngine.Timeline
{
	[AttributeUsage(AttributeTargets.Class)]
	public class TrackColorAttribute : Attribute
	{
		public TrackColorAttribute(float r, float g, float b) { }
	}
}
