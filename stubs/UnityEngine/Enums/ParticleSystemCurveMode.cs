// Stands in for the Unity engine: UnityEngine.ParticleSystemCurveMode, how a particle setting's value is given.
namespace UnityEngine
{
	public enum ParticleSystemCurveMode
	{
		Constant,
		Curve,
		TwoCurves,
		TwoConstants,
	}
}
