/*
 * Renders the camera into a temporary texture and shows it on a RawImage. Awake starts with a
 * square texture sized to the camera's larger pixel side. SetTarget rebuilds the texture to match
 * the image's aspect ratio. Render runs every frame, fits the camera viewport height to that
 * aspect and assigns the texture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.CameraPostEffect
{
	[RequireComponent(typeof(Camera))]
	partial class RenderTargetCamera : MonoBehaviour
	{
		public bool Render()
		{
			if (target == null) return false;

			// The viewport height becomes image height over width. A 400×200 image gives a rect
			// height of 0.5 at full width.
			this.cam.rect = new Rect(this.cam.rect.position, new Vector2(1, target.rectTransform.rect.height/target.rectTransform.rect.width));
			this.target.texture = renderTexture;
			return true;
		}

		public void SetTarget(RawImage target)
		{
			this.target = target;
			this.SetTextureSize();
			this.Render();
		}

		private void SetTextureSize()
		{
			if (target != null)
			{
				var ratio = target.rectTransform.rect.width / target.rectTransform.rect.height;
				if (renderTexture != null)
				{
					cam.targetTexture = null;
					RenderTexture.ReleaseTemporary(renderTexture);
				}
				// Width is scaled by the image's width/height ratio. A ratio of 2 with a 1000×500
				// camera gives 2000×500.
				renderTexture = RenderTexture.GetTemporary((int)(cam.pixelWidth * ratio), cam.pixelHeight);
				cam.targetTexture = renderTexture;
			}
		}

		private void Awake()
		{
			this.cam = this.GetComponent<Camera>();
			var max = Mathf.Max(this.cam.pixelHeight, this.cam.pixelWidth);
			renderTexture = RenderTexture.GetTemporary(max, max);
			cam.targetTexture = renderTexture;
		}

		private void Update()
		{
			this.Render();
		}
	}
}
