// Stands in for the Unity engine: UnityEngine.Gyroscope; the device has none, so it reads still.
namespace UnityEngine
{
	public class Gyroscope
	{
		public bool enabled { get; set; }
		public float updateInterval { get; set; }
		public Vector3 rotationRate => Vector3.zero;
	}
}
