// Stands in for the Unity engine: UnityEngine.Mesh, vertex and index arrays held in memory.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Vector3[] normals { get; set; } = new Vector3[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			colors = new Color[0];
			normals = new Vector3[0];
		}

		// Each vertex gets the normalised sum of the normals of the triangles it is part of.
		public void RecalculateNormals()
		{
			var sums = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 n = Vector3.Cross(vertices[triangles[i + 1]] - vertices[triangles[i]], vertices[triangles[i + 2]] - vertices[triangles[i]]);
				sums[triangles[i]] += n;
				sums[triangles[i + 1]] += n;
				sums[triangles[i + 2]] += n;
			}
			for (int i = 0; i < sums.Length; i++)
			{
				sums[i] = sums[i].normalized;
			}
			normals = sums;
		}
	}
}
