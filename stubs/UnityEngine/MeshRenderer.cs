// Stands in for the Unity engine: UnityEngine.MeshRenderer, draws the mesh of the MeshFilter beside it (nothing is drawn).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
