// Stands in for the Unity engine: UnityEngine.ParticleSystem.MinMaxGradient, a particle colour: one colour or a random one between two.
namespace UnityEngine
{
	public sealed partial class ParticleSystem
	{
		public struct MinMaxGradient
		{
			public MinMaxGradient(Color color)
			{
				colorMin = color;
				colorMax = color;
			}

			public MinMaxGradient(Color min, Color max)
			{
				colorMin = min;
				colorMax = max;
			}

			public Color color { get => colorMax; set { colorMin = value; colorMax = value; } }

			public Color colorMin { get; set; }

			public Color colorMax { get; set; }

			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
		}
	}
}
