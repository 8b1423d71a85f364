// Stands in for the Unity engine: UnityEngine.Input; there is no input device, so nothing is ever pressed or touched.
namespace UnityEngine
{
	public static class Input
	{
		static readonly Gyroscope gyroscope = new Gyroscope();

		public static Vector3 mousePosition => Vector3.zero;
		public static bool anyKeyDown => false;
		public static int touchCount => 0;
		public static Vector3 acceleration => Vector3.zero;
		public static int accelerationEventCount => 0;
		public static Gyroscope gyro => gyroscope;

		public static bool GetKey(KeyCode key) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");
		public static AccelerationEvent GetAccelerationEvent(int index) => throw new System.ArgumentException("Index out of bounds.");

		public static bool GetMouseButtonUp(int button) => false;
	}
}
