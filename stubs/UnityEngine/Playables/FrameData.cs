// Stands in for the Unity engine: UnityEngine.Playables.FrameData, what one evaluation of a graph passes to the behaviours.
namespace UnityEngine.Playables
{
	public struct FrameData
	{
		public float deltaTime { get; internal set; }
		public float weight { get; internal set; }
		public PlayState effectivePlayState { get; internal set; }
	}
}
