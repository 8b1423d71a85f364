// Stands in for the Unity engine: UnityEngine.RenderTextureFormat, render texture formats.
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Default = 7,
	}
}
