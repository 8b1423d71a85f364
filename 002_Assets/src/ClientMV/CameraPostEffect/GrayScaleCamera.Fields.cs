using UnityEngine;

namespace ClientMV.CameraPostEffect
{
	// GrayScaleCamera 의 상태: 카메라, 흑백 셰이더 재질, 한 프레임 동안 그려 둘 텍스쳐, 켜짐과 세기.
	partial class GrayScaleCamera
	{
		/// <summary>
		/// Defaults to full strength, 1.
		/// </summary>
		public float GrayScaleStrength = 1f;

		private Camera cameraComponent;
		private Material material;
		private RenderTexture target;
		private bool isGrayScale;
	}
}
