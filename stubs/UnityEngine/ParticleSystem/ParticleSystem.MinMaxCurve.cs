// Stands in for the Unity engine: UnityEngine.ParticleSystem.MinMaxCurve, a particle setting's value (a constant here).
namespace UnityEngine
{
	public sealed partial class ParticleSystem
	{
		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant) : this()
			{
				this.constant = constant;
			}

			public float constant { get; set; }

			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);

			public ParticleSystemCurveMode mode { get; set; }

			// The upper constant is the one value a Constant-mode curve has.
			public float constantMax { get => constant; set => constant = value; }

			public float constantMin { get; set; }

			public float curveMultiplier { get; set; }
		}
	}
}
