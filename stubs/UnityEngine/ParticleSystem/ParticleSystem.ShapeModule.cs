// Stands in for the Unity engine: UnityEngine.ParticleSystem.ShapeModule, the shape particles are emitted from (writes go to the system).
namespace UnityEngine
{
	public sealed partial class ParticleSystem
	{
		internal bool ShapeEnabled = true;
		internal Vector3 ShapeScale = Vector3.one;

		public ShapeModule shape => new ShapeModule(this);

		public struct ShapeModule
		{
			private readonly ParticleSystem system;

			internal ShapeModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled { get => system.ShapeEnabled; set => system.ShapeEnabled = value; }

			public Vector3 scale { get => system.ShapeScale; set => system.ShapeScale = value; }
		}
	}
}
