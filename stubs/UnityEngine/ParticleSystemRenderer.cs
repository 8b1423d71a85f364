// Stands in for the Unity engine: UnityEngine.ParticleSystemRenderer, the renderer of a particle system (nothing is drawn).
namespace UnityEngine
{
	public sealed class ParticleSystemRenderer : Renderer
	{
	}
}
