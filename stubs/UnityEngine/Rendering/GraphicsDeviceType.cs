// Stands in for the Unity engine: UnityEngine.Rendering.GraphicsDeviceType, the graphics API in use.
namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType
	{
		OpenGLES2 = 8,
		Null = 4,
	}
}
