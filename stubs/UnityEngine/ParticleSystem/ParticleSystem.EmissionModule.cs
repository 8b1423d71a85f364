// Stands in for the Unity engine: UnityEngine.ParticleSystem.EmissionModule, how a particle system emits (writes go to the system).
namespace UnityEngine
{
	public sealed partial class ParticleSystem
	{
		public struct EmissionModule
		{
			private readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled { get => system.EmissionEnabled; set => system.EmissionEnabled = value; }

			public MinMaxCurve rateOverTime { get => system.RateOverTime; set => system.RateOverTime = value; }

			public int burstCount => system.Bursts.Count;

			public int GetBursts(Burst[] bursts)
			{
				int count = System.Math.Min(bursts.Length, system.Bursts.Count);
				system.Bursts.CopyTo(0, bursts, 0, count);
				return count;
			}

			public void SetBursts(Burst[] bursts)
			{
				system.Bursts.Clear();
				system.Bursts.AddRange(bursts);
			}
		}
	}
}
