// Stands in for the Unity engine: UnityEngine.ParticleSystem.NoiseModule, turbulence added to particle movement (writes go to the system).
namespace UnityEngine
{
	public sealed partial class ParticleSystem
	{
		internal bool NoiseEnabled;
		internal bool NoiseSeparateAxes;
		internal MinMaxCurve NoiseStrength = new MinMaxCurve(1f);
		internal MinMaxCurve NoiseStrengthX = new MinMaxCurve(1f), NoiseStrengthY = new MinMaxCurve(1f), NoiseStrengthZ = new MinMaxCurve(1f);
		internal float NoiseFrequency = 0.5f;
		internal MinMaxCurve NoiseScrollSpeed;

		public NoiseModule noise => new NoiseModule(this);

		public struct NoiseModule
		{
			private readonly ParticleSystem system;

			internal NoiseModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled { get => system.NoiseEnabled; set => system.NoiseEnabled = value; }

			public bool separateAxes { get => system.NoiseSeparateAxes; set => system.NoiseSeparateAxes = value; }

			public MinMaxCurve strength { get => system.NoiseStrength; set => system.NoiseStrength = value; }

			public MinMaxCurve strengthX { get => system.NoiseStrengthX; set => system.NoiseStrengthX = value; }

			public MinMaxCurve strengthY { get => system.NoiseStrengthY; set => system.NoiseStrengthY = value; }

			public MinMaxCurve strengthZ { get => system.NoiseStrengthZ; set => system.NoiseStrengthZ = value; }

			public float frequency { get => system.NoiseFrequency; set => system.NoiseFrequency = value; }

			public MinMaxCurve scrollSpeed { get => system.NoiseScrollSpeed; set => system.NoiseScrollSpeed = value; }
		}
	}
}
