// Stands in for the Unity engine: UnityEngine.ParticleSystem, an effect's settings and whether it plays (no particles are simulated or drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class ParticleSystem : Component
	{
		internal int MaxParticles = 1000;
		internal float Duration = 5f;
		internal float SimulationSpeed = 1f;
		internal MinMaxCurve StartSpeed = new MinMaxCurve(5f);
		internal MinMaxGradient StartColor = new MinMaxGradient(Color.white);
		internal bool EmissionEnabled = true;
		internal MinMaxCurve RateOverTime = new MinMaxCurve(10f);
		internal List<Burst> Bursts = new List<Burst>();

		private bool playing;
		private bool pausedState;

		public MainModule main => new MainModule(this);

		public EmissionModule emission => new EmissionModule(this);

		public bool isPlaying => playing && !pausedState;

		public bool isPaused => pausedState;

		public bool isStopped => !playing && !pausedState;

		public float time { get; set; }

		// The children's particle systems too, when asked.
		private IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

		public void Play() => Play(true);

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.playing = true;
				system.pausedState = false;
			}
		}

		public void Pause() => Pause(true);

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.pausedState = true;
			}
		}

		public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);

		public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);

		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.playing = false;
				system.pausedState = false;
				if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
				{
					system.time = 0f;
				}
			}
		}

		public void Clear() => Clear(true);

		/// <summary>
		/// This does nothing, since no particles exist in this stub; in Unity it removes the
		/// particles the system has emitted.
		/// </summary>
		public void Clear(bool withChildren)
		{
		}

		public void Simulate(float t) => Simulate(t, true, true, true);

		public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.time = restart ? t : system.time + t;
				system.pausedState = true;
			}
		}

		internal bool UseUnscaledTime;
	}
}
