// Stands in for the Unity engine: UnityEngine.Timeline.TrackMediaTypeAttribute, an editor marker on a track class (does nothing at run time).
using System;

namespace UnityEngine.Timeline
{
	[AttributeUsage(AttributeTargets.Class)]
	public class TrackMediaTypeAttribute : Attribute
	{
		public TrackMediaTypeAttribute(TimelineAsset.MediaType mediaType) { }
	}
}
