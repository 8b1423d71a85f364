// Stands in for the Unity engine: UnityEngine.ParticleSystem.LimitVelocityOverLifetimeModule, a particle's speed limit over its life (writes go to the system).
namespace UnityEngine
{
	public sealed partial class ParticleSystem
	{
		internal bool LimitVelocityEnabled;
		internal bool LimitVelocitySeparateAxes;
		internal MinMaxCurve LimitVelocity = new MinMaxCurve(1f);
		internal MinMaxCurve LimitVelocityX = new MinMaxCurve(1f), LimitVelocityY = new MinMaxCurve(1f), LimitVelocityZ = new MinMaxCurve(1f);

		public LimitVelocityOverLifetimeModule limitVelocityOverLifetime => new LimitVelocityOverLifetimeModule(this);

		public struct LimitVelocityOverLifetimeModule
		{
			private readonly ParticleSystem system;

			internal LimitVelocityOverLifetimeModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled { get => system.LimitVelocityEnabled; set => system.LimitVelocityEnabled = value; }

			public bool separateAxes { get => system.LimitVelocitySeparateAxes; set => system.LimitVelocitySeparateAxes = value; }

			public MinMaxCurve limit { get => system.LimitVelocity; set => system.LimitVelocity = value; }

			public MinMaxCurve limitX { get => system.LimitVelocityX; set => system.LimitVelocityX = value; }

			public MinMaxCurve limitY { get => system.LimitVelocityY; set => system.LimitVelocityY = value; }

			public MinMaxCurve limitZ { get => system.LimitVelocityZ; set => system.LimitVelocityZ = value; }
		}
	}
}
