// Stands in for the Unity engine: UnityEngine.CanvasRenderer, what draws a UI Graphic: colour, alpha, materials and mesh kept; nothing is drawn.
namespace UnityEngine
{
	public sealed class CanvasRenderer : Component
	{
		private Color colorValue = Color.white;
		private Material[] materials = new Material[0];
		private Mesh mesh;

		public bool cull { get; set; }

		public int materialCount
		{
			get { return materials.Length; }
			set { System.Array.Resize(ref materials, value); }
		}

		public void SetColor(Color color) => colorValue = color;

		public Color GetColor() => colorValue;

		public void SetAlpha(float alpha) => colorValue.a = alpha;

		public float GetAlpha() => colorValue.a;

		public void SetMaterial(Material material, int index)
		{
			if (index >= materials.Length)
			{
				materialCount = index + 1;
			}
			materials[index] = material;
		}

		public Material GetMaterial() => GetMaterial(0);

		public Material GetMaterial(int index) => index < materials.Length ? materials[index] : null;

		public void SetMesh(Mesh mesh) => this.mesh = mesh;

		public void Clear()
		{
			mesh = null;
			materials = new Material[0];
		}
	}
}
