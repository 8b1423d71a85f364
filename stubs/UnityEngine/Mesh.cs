// Stands in for the Unity engine: UnityEngine.Mesh, vertex and index arrays held in memory.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Vector3[] normals { get; set; } = new Vector3[0];

		public Color32[] colors32
		{
			get { return System.Array.ConvertAll(colors, c => (Color32)c); }
			set { colors = System.Array.ConvertAll(value, c => (Color)c); }
		}

		public void GetVertices(List<Vector3> vertices)
		{
			vertices.Clear();
			vertices.AddRange(this.vertices);
		}

		public void GetColors(List<Color32> colors)
		{
			colors.Clear();
			colors.AddRange(colors32);
		}

		// Only the first channel holds coordinates here.
		public void GetUVs(int channel, List<Vector2> uvs)
		{
			uvs.Clear();
			if (channel == 0)
			{
				uvs.AddRange(uv);
			}
		}

		// A single sub-mesh: all triangles.
		public void GetTriangles(List<int> triangles, int submesh)
		{
			triangles.Clear();
			if (submesh == 0)
			{
				triangles.AddRange(this.triangles);
			}
		}

		public void Clear() => Clear(true);

		public void Clear(bool keepVertexLayout)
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
