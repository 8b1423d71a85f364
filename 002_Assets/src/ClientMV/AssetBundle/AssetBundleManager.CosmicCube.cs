using IxmeZa;
using UnityEngine;

namespace ClientMV.AssetBundle
{
	// AssetBundleManager 의 코스믹 큐브 에너지 이미지.
	public static partial class AssetBundleManager
	{
		private const string COSMIC_CUBE_ENERGY_IMAGE_SUFFIX = "_CosmicCube";

		/// <summary>
		/// 에너지 이미지를 아바타별 이미지 대신 코스믹 큐브 이미지로 바꿉니다 (FeatureMatrix "EnergyImageByAvatar" 가 꺼져 있을 때).
		/// 같은 경로에 "_CosmicCube" 이미지가 있으면 그 경로로, 없으면 그대로 둡니다.
		/// </summary>
		public static void FindCosmicCubeEnergyImagePath(ref string imagePath)
		{
			if (string.IsNullOrEmpty(imagePath))
				return;

			var cosmicCubeImagePath = imagePath + COSMIC_CUBE_ENERGY_IMAGE_SUFFIX;
			if (BundleResources.Load<Sprite>(cosmicCubeImagePath) != null)
				imagePath = cosmicCubeImagePath;
		}
	}
}
