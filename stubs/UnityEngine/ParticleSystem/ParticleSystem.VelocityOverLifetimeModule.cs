// Stands in for the Unity engine: UnityEngine.ParticleSystem.VelocityOverLifetimeModule, a particle's velocity over its life (writes go to the system).
namespace UnityEngine
{
	public sealed partial class ParticleSystem
	{
		internal bool VelocityOverLifetimeEnabled;
		internal MinMaxCurve VelocityOverLifetimeX, VelocityOverLifetimeY, VelocityOverLifetimeZ;

		public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

		public struct VelocityOverLifetimeModule
		{
			private readonly ParticleSystem system;

			internal VelocityOverLifetimeModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled { get => system.VelocityOverLifetimeEnabled; set => system.VelocityOverLifetimeEnabled = value; }

			public MinMaxCurve x { get => system.VelocityOverLifetimeX; set => system.VelocityOverLifetimeX = value; }

			public MinMaxCurve y { get => system.VelocityOverLifetimeY; set => system.VelocityOverLifetimeY = value; }

			public MinMaxCurve z { get => system.VelocityOverLifetimeZ; set => system.VelocityOverLifetimeZ = value; }
		}
	}
}
