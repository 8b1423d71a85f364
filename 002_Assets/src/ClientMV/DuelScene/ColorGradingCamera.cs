/*
 * Applies a colour-grading shader to the camera image, built from a 2D lookup strip and a gradient
 * texture. SetColorMap must run before any effect appears, because until then material is null:
 * OnRenderImage copies the image unchanged and SetGradientColor returns at once. Gradient strength
 * is tweened rather than set, so enabling and disabling fade over one second.
 */
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using Gradient = UnityEngine.Gradient;

namespace ClientMV.DuelScene
{
	[RequireComponent(typeof (Camera))]
	public partial class ColorGradingCamera : MonoBehaviour
	{
		private void OnDestroy()
		{
			UnityEngine.Object.Destroy(material);
			UnityEngine.Object.Destroy(colorMap);
		}

	    private void OnRenderImage(RenderTexture source, RenderTexture destination)
	    {
			if (material != null)
			{
				Graphics.Blit(source, destination, material);
			}
			else
			{
				Graphics.Blit(source, destination);
			}
		}

		/// <summary>
		/// Unpacks a square 2D map into a cube whose edge is height^(2/3). For example, a height of
		/// 64 gives 16, with the 16 slices laid out four per row. Slice z=5 reads from x offset
		/// (5*16)%64=16 and y offset (80/64)*16=16.
		/// </summary>
		private Texture3D CreateMap3D(Texture2D colorMap2D)
		{
			var tileSize = colorMap2D.height;
			var textureSize = (int)Mathf.Pow(tileSize, 2.0f / 3.0f);

			var ret = new Texture3D(textureSize, textureSize, textureSize, TextureFormat.RGB24, false);
			ret.filterMode = FilterMode.Bilinear;
			ret.wrapMode = TextureWrapMode.Clamp;
			ret.hideFlags = HideFlags.HideAndDontSave;

			var pix = new Color[textureSize * textureSize * textureSize];

			for (var z = 0; z < textureSize; z++)
			{
				for (var x = 0; x < textureSize; x++)
				{
					for (var y = 0; y < textureSize; y++)
					{
						var pixelX = (x) + ((z * textureSize) % tileSize);
						var pixelY = (y) + ((z * textureSize) / tileSize) * textureSize;
						var color = colorMap2D.GetPixel(pixelX, pixelY);
	                    // The index runs x fastest, then y, then z, which is the order
	                    // Texture3D.SetPixels expects.
	                    pix[x + (y * textureSize) + (z * textureSize * textureSize)] = color;
	                }
				}
			}

			ret.SetPixels(pix);
			ret.Apply();

	        return ret;
	    }

		public void SetColorMap(Texture2D colorMap2D, Gradient gradient, float targetGradientStrength_)
		{
			// Rebuilding the map destroys the previous 3D texture so repeated calls do not keep
			// old ones alive.
			if (colorMap != null)
			{
				UnityEngine.Object.Destroy(colorMap);
			}
			colorMap = CreateMap3D(colorMap2D);

			this.gradientMap = gradient.CreateOrFindTexture(false);

			targetGradientStrength = Mathf.Clamp(targetGradientStrength_, 0f, 1f);

			if (material == null)
	        {
	            material = new Material(BundleResources.Load<Shader>("Shaders/ColorGradingShader"));
				material.hideFlags = HideFlags.HideAndDontSave;

	        }

	        material.SetTexture("_ColorMap", colorMap);
	        material.SetTexture("_GradientMap", gradientMap);
	    }

		public void EnableGradientColor()
		{
			SetGradientColor(targetGradientStrength);
		}

		public void DisableGradientColor()
		{
			SetGradientColor(0f);
		}

		private void SetGradientColor(float strength)
		{
			if (material == null)
			{
				return;
			}

			// Stops any running strength tween under the same key before starting a new one.
			// Otherwise two tweens would write _GradientStrength at once.
			ActiveTweenPool.Instance.Kill(gradientMap.GetHashCode(), true);

			var tweenDuration = 1f;

			// Starts from the current strength, not zero, so reversing mid-fade continues from
			// where the value is.
			var tween = DOTween.To(() => currentGradientStrength,
				gs =>
				{
					currentGradientStrength = gs;
					material.SetFloat("_GradientStrength", currentGradientStrength);
				}
				, strength, tweenDuration);
			tween.SetEase(Ease.Linear);

			ActiveTweenPool.Instance.Add(gradientMap.GetHashCode(), tween);
		}
	}
}
