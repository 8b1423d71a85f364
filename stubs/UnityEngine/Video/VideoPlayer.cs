// Stands in for the Unity engine: UnityEngine.Video.VideoPlayer, plays a clip or a URL (settings and play state kept; no video is decoded).
namespace UnityEngine.Video
{
	public sealed class VideoPlayer : Behaviour
	{
		public VideoSource source { get; set; }

		public string url { get; set; }

		public VideoClip clip { get; set; }

		public bool playOnAwake { get; set; } = true;

		public VideoRenderMode renderMode { get; set; }

		public RenderTexture targetTexture { get; set; }

		public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitHorizontally;

		public bool isPlaying { get; private set; }

		public float frameRate => source == VideoSource.VideoClip && clip != null ? (float)clip.frameRate : 0f;

		public ulong frameCount => source == VideoSource.VideoClip && clip != null ? clip.frameCount : 0UL;

		public void Play() => isPlaying = true;

		public void Stop() => isPlaying = false;
	}
}
