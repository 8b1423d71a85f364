// Stands in for the Unity engine: UnityEngine.AudioClip, a sound asset (its length in seconds; no samples).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}
}
