// Stands in for the Unity engine: UnityEngine.Video.VideoClip, a video asset.
namespace UnityEngine.Video
{
	public sealed class VideoClip : Object
	{
		public double frameRate { get; internal set; }

		public ulong frameCount { get; internal set; }
	}
}
