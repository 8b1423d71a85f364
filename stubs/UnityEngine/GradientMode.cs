// Stands in for the Unity engine: UnityEngine.GradientMode, how a gradient blends its keys.
namespace UnityEngine
{
	public enum GradientMode
	{
		Blend,
		Fixed,
	}
}
