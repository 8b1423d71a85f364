/*
 * Renders a target RectTransform's graphics into a temporary RenderTexture shown on this object's
 * RawImage. The texture is sized to the target rect times quality and created lazily when the
 * RawImage holds none. It is released and recreated when the size no longer matches, and released
 * when the component is destroyed.
 */
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GraphicRenderTexture : UIBehaviour
{
	[SerializeField] private RawImage image;
	[SerializeField] private RectTransform target;
	[SerializeField] [Range(0f, 1f)] private float quality = 1f;

	private int RenderWidth
	{
		get
		{
			// For example, a 400x300 target at quality 0.5 gives 200x150. Without a target the
			// size is 1.
			return this.target ? Mathf.RoundToInt(this.target.rect.width * this.quality) : 1;
		}
	}

	private int RenderHeight
	{
		get
		{
			return this.target ? Mathf.RoundToInt(this.target.rect.height * this.quality) : 1;
		}
	}

	private RenderTexture RenderTexture
	{
		get
		{
			// Any RenderTexture already on the image is used as-is. A texture of another kind
			// leads to a new temporary texture replacing it.
			var rt = this.image.texture as RenderTexture;

			if (!rt)
			{
				// Allocated from Unity's temporary pool with a 24-bit depth buffer.
				rt = RenderTexture.GetTemporary(this.RenderWidth, this.RenderHeight, 24);
				rt.name = "(Runtime) Graphic Render Texture";
				rt.hideFlags = HideFlags.DontSave;
				this.image.texture = rt;
			}

			return rt;
		}
		set
		{
			this.image.texture = value;
		}
	}

	public RectTransform Target
	{
		get
		{
			return this.target;
		}
		set
		{
			this.target = value;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		this.InitImage();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.CleanupRenderTexture();
	}

	[Button]
	public void RenderNow()
	{
		if (this.target == null)
		{
			return;
		}

		// On a size mismatch the old texture is released, and the getter on the next use allocates
		// one at the new size.
		if (this.RenderTexture.width != this.RenderWidth || this.RenderTexture.height != this.RenderHeight)
		{
			this.CleanupRenderTexture();
		}

		GraphicRenderTextureHelper.RenderGraphicNow(this.RenderTexture, this.target);
	}

	public void RenderNow(Color clearColor, bool clear)
	{
		if (this.target == null)
		{
			return;
		}

		if (this.RenderTexture.width != this.RenderWidth || this.RenderTexture.height != this.RenderHeight)
		{
			this.CleanupRenderTexture();
		}

		GraphicRenderTextureHelper.RenderGraphicNow(this.RenderTexture, this.target, clearColor, clear);
	}

	private void InitImage()
	{
		if (this.image == null || this.image.transform != this.transform)
		{
			this.image = this.GetOrAddComponent<RawImage>();
		}
	}

	private void CleanupRenderTexture()
	{
		var rt = this.image.texture as RenderTexture;

		if (rt)
		{
			// The texture goes back to the temporary pool and the image's texture is cleared, so
			// the getter will allocate again.
			RenderTexture.ReleaseTemporary(rt);
			this.RenderTexture = null;
		}
	}
}
