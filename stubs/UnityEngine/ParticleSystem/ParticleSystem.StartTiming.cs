// Stands in for the Unity engine: UnityEngine.ParticleSystem, the start delay and particle lifetime its main settings hold (Unity's defaults).
namespace UnityEngine
{
	public sealed partial class ParticleSystem
	{
		internal MinMaxCurve StartDelay = new MinMaxCurve(0f);
		internal MinMaxCurve StartLifetime = new MinMaxCurve(5f);
	}
}
