/*
 * Loads one card asset synchronously by falling back through bundles. It tries the high-resolution
 * bundle (with HQCardAssetPrefix on the asset name) when the current image setting is High. Next
 * it tries the card's default bundle, and last the default bundle of the card name that
 * CardDataRepository gives as the default for this card. Every step goes through LoadAsset.
 */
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
			// "viewData" and "billboard" are never requested from the high-resolution bundle.
			bool loadHighResolution = assetName != "viewData" && assetName != "billboard"
				&& CardDataImageInfo.CurrentImageResolution == CardDataImageResolution.High;

			T asset = loadHighResolution
				? LoadHQCardAsset<T>(cardName, assetName, showErrorLog)
				: LoadDefaultResolutionCardAsset<T>(cardName, assetName, showErrorLog);

			// The default bundle is retried only if the high-resolution bundle was tried and
			// failed. Otherwise it was already the first attempt.
			if (asset == null && loadHighResolution)
				asset = LoadDefaultResolutionCardAsset<T>(cardName, assetName, showErrorLog);

			if (asset == null)
				asset = DefaultCardAsset<T>(cardName, assetName, showErrorLog);

			return asset;
		}

		// resolution 에는 찾은 에셋의 해상도가 옵니다.
		public static T LoadCardAsset<T>(string cardName, string assetName, out CardDataImageResolution resolution, bool showErrorLog = true) where T : UnityEngine.Object
		{
			// Starts as High and drops to Low as soon as the high-resolution lookup is skipped or
			// fails. Low is also reported when the final default-card fallback is the one that
			// succeeds, or when nothing is found.
			resolution = CardDataImageResolution.High;
			T asset = null;
			if (assetName != "viewData" && assetName != "billboard" && CardDataImageInfo.CurrentImageResolution == CardDataImageResolution.High)
				asset = LoadHQCardAsset<T>(cardName, assetName, showErrorLog);

			if (asset == null)
			{
				resolution = CardDataImageResolution.Low;
				// ?? works here because T is a UnityEngine.Object reference type, but it checks
				// only for a true null.
				asset = LoadDefaultResolutionCardAsset<T>(cardName, assetName, showErrorLog) ?? DefaultCardAsset<T>(cardName, assetName, showErrorLog);
			}

			return asset;
		}

		// 기본 카드 이름의 기본 번들에서 찾습니다.
		public static T DefaultCardAsset<T>(string cardName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			// Looks up the substitute card name and then looks in the default-resolution bundle
			// only.
			return LoadDefaultResolutionCardAsset<T>(CardDataRepository.GetDefaultCardName(cardName), assetName, showErrorLog);
		}

		public static T LoadDefaultResolutionCardAsset<T>(string cardName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			return LoadAsset<T>(BundleNameOfCardData(cardName, false), assetName, showErrorLog);
		}

		public static T LoadHQCardAsset<T>(string cardName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			// Assets in the high-resolution bundle carry HQCardAssetPrefix before the name, as in
			// the other lookups.
			return LoadAsset<T>(BundleNameOfHQCardData(cardName, false), HQCardAssetPrefix + assetName, showErrorLog);
		}

		/// <summary>
		/// 카드 그림(character): 고화질 번들에 있으면 그것을, 없으면 기본 번들의 것을 읽습니다.
		/// </summary>
		public static UnityEngine.Sprite TryLoadHqCardImageAsset(string cardName)
		{
			// Skips the high-resolution bundle entirely while IsHQReady is false, and does not log
			// when the image is missing.
			var hqImage = IsHQReady ? LoadHQCardAsset<UnityEngine.Sprite>(cardName, "character", false) : null;
			return hqImage != null ? hqImage : LoadDefaultResolutionCardAsset<UnityEngine.Sprite>(cardName, "character", false);
		}
	}
}
