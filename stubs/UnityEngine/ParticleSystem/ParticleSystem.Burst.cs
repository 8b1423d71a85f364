// Stands in for the Unity engine: UnityEngine.ParticleSystem.Burst, particles emitted at once at a time.
namespace UnityEngine
{
	public sealed partial class ParticleSystem
	{
		public struct Burst
		{
			public float time { get; set; }
			public short minCount { get; set; }
			public short maxCount { get; set; }
		}
	}
}
