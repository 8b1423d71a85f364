// Stands in for the Unity engine: UnityEngine.ParticleSystem.MainModule, the main settings of a particle system (writes go to the system).
namespace UnityEngine
{
	public sealed partial class ParticleSystem
	{
		public struct MainModule
		{
			private readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public int maxParticles { get => system.MaxParticles; set => system.MaxParticles = value; }

			/// <summary>
			/// Unity reports an error for a duration set while the system is playing, but this stub
			/// takes the value at any time with no check.
			/// </summary>
			public float duration { get => system.Duration; set => system.Duration = value; }

			public float simulationSpeed { get => system.SimulationSpeed; set => system.SimulationSpeed = value; }

			public MinMaxCurve startSpeed { get => system.StartSpeed; set => system.StartSpeed = value; }

			public MinMaxGradient startColor { get => system.StartColor; set => system.StartColor = value; }

			public bool useUnscaledTime { get => system.UseUnscaledTime; set => system.UseUnscaledTime = value; }

			public MinMaxCurve startDelay { get => system.StartDelay; set => system.StartDelay = value; }

			public MinMaxCurve startLifetime { get => system.StartLifetime; set => system.StartLifetime = value; }
		}
	}
}
