// Stands in for the Unity engine: UnityEngine.Handheld; there is no vibration motor.
namespace UnityEngine
{
	public class Handheld
	{
		public static void Vibrate() { }
	}
}
