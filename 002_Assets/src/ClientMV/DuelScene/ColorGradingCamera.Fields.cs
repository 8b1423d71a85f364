using UnityEngine;

namespace ClientMV.DuelScene
{
	// ColorGradingCamera 의 필드들: 색 보정 머티리얼, 3D 색 지도, 그라디언트 지도와 그 세기
	public partial class ColorGradingCamera
	{
		private Material material;

		private Texture3D colorMap;

		private Texture2D gradientMap;

		/// <summary>
		/// Target and current strength are stored separately, so the applied strength can differ
		/// from the requested one.
		/// </summary>
		private float targetGradientStrength;

		private float currentGradientStrength;
	}
}
