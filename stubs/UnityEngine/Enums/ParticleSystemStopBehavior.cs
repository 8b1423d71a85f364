// Stands in for the Unity engine: UnityEngine.ParticleSystemStopBehavior, what stopping a particle system does to live particles.
namespace UnityEngine
{
	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear,
		StopEmitting,
	}
}
