using ClientMV.Data;

namespace ClientMV.AssetBundle
{
	// AssetBundleManager 의 카드 에셋 동기 로드(해상도 설정과 카드 데이터가 필요합니다).
	public static partial class AssetBundleManager
	{
		static CardDataRepository CardDataRepository
		{
			get { return DB.CardDataRepository; }
		}

		/// <summary>
		/// LoadCardAssetAsync 와 같은 순서로 찾습니다: 설정된 해상도의 번들, 기본 번들, 기본 카드 이름의 기본 번들.
		/// </summary>
		public static T LoadCardAsset<T>(string cardName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			bool loadHighResolution = assetName != "viewData" && assetName != "billboard"
				&& CardDataImageInfo.CurrentImageResolution == CardDataImageResolution.High;

			T asset = loadHighResolution
				? LoadHQCardAsset<T>(cardName, assetName, showErrorLog)
				: LoadDefaultResolutionCardAsset<T>(cardName, assetName, showErrorLog);

			if (asset == null && loadHighResolution)
				asset = LoadDefaultResolutionCardAsset<T>(cardName, assetName, showErrorLog);

			if (asset == null)
				asset = LoadDefaultResolutionCardAsset<T>(CardDataRepository.GetDefaultCardName(cardName), assetName, showErrorLog);

			return asset;
		}

		public static T LoadDefaultResolutionCardAsset<T>(string cardName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			return LoadAsset<T>(BundleNameOfCardData(cardName, false), assetName, showErrorLog);
		}

		public static T LoadHQCardAsset<T>(string cardName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			return LoadAsset<T>(BundleNameOfHQCardData(cardName, false), HQCardAssetPrefix + assetName, showErrorLog);
		}
	}
}
