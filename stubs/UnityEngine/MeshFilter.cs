// Stands in for the Unity engine: UnityEngine.MeshFilter, holds the mesh of an object.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		private Mesh meshValue;

		public Mesh sharedMesh { get; set; }

		// The filter's own copy of the shared mesh, made on first use as Unity does.
		public Mesh mesh
		{
			get
			{
				if (meshValue == null)
				{
					meshValue = sharedMesh != null ? Instantiate(sharedMesh) : new Mesh();
					sharedMesh = meshValue;
				}
				return meshValue;
			}
			set
			{
				meshValue = value;
				sharedMesh = value;
			}
		}
	}
}
