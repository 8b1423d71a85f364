// Stands in for the Unity engine: UnityEngine.UI.VertexHelper, the vertex and index lists of a UI mesh being built.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		private readonly List<UIVertex> vertices = new List<UIVertex>();
		private readonly List<int> indices = new List<int>();

		public int currentVertCount => vertices.Count;

		public int currentIndexCount => indices.Count;

		public void Clear()
		{
			vertices.Clear();
			indices.Clear();
		}

		public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = vertices[i];

		public void SetUIVertex(UIVertex vertex, int i) => vertices[i] = vertex;

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => AddVert(new UIVertex { position = position, color = color, uv0 = uv0, normal = Vector3.back });

		public void AddVert(UIVertex v) => vertices.Add(v);

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			indices.Add(idx0);
			indices.Add(idx1);
			indices.Add(idx2);
		}

		// Each three vertices of the stream make a triangle.
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			Clear();
			AddUIVertexStream(verts, null);
		}

		public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
		{
			int start = vertices.Count;
			vertices.AddRange(verts);
			if (indices != null)
			{
				foreach (int i in indices)
				{
					this.indices.Add(start + i);
				}
			}
			else
			{
				for (int i = 0; i < verts.Count; i++)
				{
					this.indices.Add(start + i);
				}
			}
		}

		// The mesh as a triangle list: three vertices per triangle.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in indices)
			{
				stream.Add(vertices[i]);
			}
		}

		public void FillMesh(Mesh mesh)
		{
			var positions = new Vector3[vertices.Count];
			var uvs = new Vector2[vertices.Count];
			var colors = new Color[vertices.Count];
			for (int i = 0; i < vertices.Count; i++)
			{
				positions[i] = vertices[i].position;
				uvs[i] = vertices[i].uv0;
				colors[i] = vertices[i].color;
			}
			// Only positions, first UVs, colours and triangles are written here; Unity's
			// VertexHelper also fills normals, tangents and the other UV channels, and throws past
			// 65000 vertices.
			mesh.Clear();
			mesh.vertices = positions;
			mesh.uv = uvs;
			mesh.colors = colors;
			mesh.triangles = indices.ToArray();
		}
	}
}
