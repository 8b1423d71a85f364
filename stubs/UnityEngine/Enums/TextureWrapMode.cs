// Stands in for the Unity engine: UnityEngine.TextureWrapMode, texture wrapping.
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat,
		Clamp,
	}
}
