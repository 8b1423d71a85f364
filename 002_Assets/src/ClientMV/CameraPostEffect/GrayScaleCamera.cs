/*
 * When grayscale is on, the camera first renders into a temporary texture the size of the screen.
 * After the render, that texture is blitted to the screen through a grayscale material, which is
 * created on first use, and then the texture is released.
 */
using UnityEngine;

namespace ClientMV.CameraPostEffect
{
	using IxmeZa;

	[RequireComponent(typeof(Camera))]
	partial class GrayScaleCamera : MonoBehaviour
	{
		private Material Material => material == null ?
			material = new Material(BundleResources.Load<Shader>("Shaders/GrayScale")) :
			material;

		public void SetGrayScaleEnable(bool value) => isGrayScale = value;

		private void Awake()
		{
			this.cameraComponent = this.gameObject.GetComponent<Camera>();
		}

		private void OnPreRender()
		{
			if (isGrayScale)
			{
				this.target = RenderTexture.GetTemporary(Screen.width, Screen.height, 0);
				this.cameraComponent.targetTexture = target;
			}
		}

		private void OnPostRender()
		{
			if (isGrayScale)
			{
				this.Material.SetFloat("_GrayscaleStrength", GrayScaleStrength);
				this.cameraComponent.targetTexture = null;
				// The target texture must be cleared before the blit so that a null destination
				// sends the output to the screen and not back into the texture being read.
				Graphics.Blit(target, null, Material);
				RenderTexture.ReleaseTemporary(target);
			}
		}
	}
}
