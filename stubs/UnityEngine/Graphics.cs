// Stands in for the Unity engine: UnityEngine.Graphics; nothing is drawn.
namespace UnityEngine
{
	public class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}

		public static void SetRenderTarget(RenderTexture rt) => RenderTexture.active = rt;

		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
		{
		}
	}
}
