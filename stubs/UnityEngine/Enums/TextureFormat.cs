// Stands in for the Unity engine: UnityEngine.TextureFormat, texture pixel formats.
namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}
}
