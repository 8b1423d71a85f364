// Stands in for the Unity engine: UnityEngine.Video.VideoRenderMode, where a VideoPlayer draws.
namespace UnityEngine.Video
{
	public enum VideoRenderMode
	{
		CameraFarPlane,
		CameraNearPlane,
		RenderTexture,
		MaterialOverride,
		APIOnly,
	}
}
