// Stands in for the Unity engine: UnityEngine.Video.VideoSource, where a VideoPlayer reads its video.
namespace UnityEngine.Video
{
	public enum VideoSource
	{
		VideoClip,
		Url,
	}
}
