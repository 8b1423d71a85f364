// Stands in for the Unity engine: UnityEngine.RenderTexture, a render target (nothing is drawn into it).
using System.Collections.Generic;

namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		private static readonly List<RenderTexture> temporaryPool = new List<RenderTexture>();
		private bool created;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public static RenderTexture active { get; set; }

		public int depth { get; set; }

		public RenderTextureFormat format { get; set; }

		/// <summary>
		/// Only sets a flag and returns true; Unity's Create allocates the texture on the graphics
		/// device.
		/// </summary>
		public bool Create() => created = true;

		public bool IsCreated() => created;

		public void Release() => created = false;

		public static RenderTexture GetTemporary(int width, int height) => GetTemporary(width, height, 0, RenderTextureFormat.Default);

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);

		// A released temporary texture of the same description is handed out again, as Unity does.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			RenderTexture reused = temporaryPool.Find(t => t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
			if (reused != null)
			{
				temporaryPool.Remove(reused);
				return reused;
			}
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !temporaryPool.Contains(temp))
			{
				// Stays pooled until a matching GetTemporary takes it, where Unity frees
				// temporaries left unused for a few frames.
				temporaryPool.Add(temp);
			}
		}
	}
}
