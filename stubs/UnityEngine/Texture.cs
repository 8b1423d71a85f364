// Stands in for the Unity engine: UnityEngine.Texture, an image asset (sizes and sampling settings; no pixels drawn).
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }

		public float mipMapBias { get; set; }
		public virtual int mipmapCount => 1;

		// No graphics device here, so there is no native texture.
		public System.IntPtr GetNativeTexturePtr() => System.IntPtr.Zero;
	}
}
