// Stands in for the Unity engine: UnityEngine.ParticleSystem.MinMaxCurve, a particle setting's value (a constant here).
namespace UnityEngine
{
	public sealed partial class ParticleSystem
	{
		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant)
			{
				this.constant = constant;
			}

			public float constant { get; set; }

			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}
	}
}
