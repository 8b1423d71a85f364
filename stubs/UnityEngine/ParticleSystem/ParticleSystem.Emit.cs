// Stands in for the Unity engine: UnityEngine.ParticleSystem.Emit, emitting particles at once (no particles are simulated or drawn).
namespace UnityEngine
{
	public sealed partial class ParticleSystem
	{
		public void Emit(int count)
		{
		}
	}
}
