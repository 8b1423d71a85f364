// Stands in for the Unity engine: UnityEngine.AccelerationEvent, one accelerometer reading.
namespace UnityEngine
{
	public struct AccelerationEvent
	{
		public Vector3 acceleration { get; set; }
		public float deltaTime { get; set; }
	}
}
