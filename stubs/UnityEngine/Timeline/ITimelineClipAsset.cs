// Stands in for the Unity engine: UnityEngine.Timeline.ITimelineClipAsset, a clip asset that tells its capabilities.
namespace UnityEngine.Timeline
{
	public interface ITimelineClipAsset
	{
		ClipCaps clipCaps { get; }
	}
}
