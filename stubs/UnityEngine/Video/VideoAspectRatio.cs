// Stands in for the Unity engine: UnityEngine.Video.VideoAspectRatio, how a video fits its target.
namespace UnityEngine.Video
{
	public enum VideoAspectRatio
	{
		NoScaling,
		FitVertically,
		FitHorizontally,
		FitInside,
		FitOutside,
		Stretch,
	}
}
