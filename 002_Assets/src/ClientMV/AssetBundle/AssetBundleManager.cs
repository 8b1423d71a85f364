using Melvezo;
using UnityEngine;

namespace ClientMV.AssetBundle
{
	// AssetBundleManager 의 나머지: 카드 번들 이름과 동기 로드. 비동기 로드는 ClientMV/AssetBundle/AssetBundleManager.AsyncLoad.cs,
	// 카드 에셋 로드는 AssetBundleManager.CardAsset.cs 에 있습니다.
	public static partial class AssetBundleManager
	{
		internal const string CardDataBundlePrefix = "carddata/";

		public const string HQCardBundleNameSuffix = "_hq";

		// 고화질 번들 안의 에셋 이름 앞에 붙습니다.
		public const string HQCardAssetPrefix = "hq_";

		// 번들을 쓸 수 있게 되었을 때(이 기기의 폴더에서 찾았을 때) 디스패치됩니다.
		public class BundleAvailableMessage : MessageBase
		{
			public string BundleName;
		}

		/// <summary>
		/// Looked up on every access, and it may be null. Every caller checks for that.
		/// </summary>
		static AssetBundleModule Module
		{
			get { return GameSystem.FindModule<AssetBundleModule>(); }
		}

		public static bool IsHQReady
		{
			get { return Module != null && Module.IsHQReady; }
		}

		public static bool IsDownloadCompleted
		{
			get { return Module != null && Module.IsDownloadCompleted; }
		}

		/// <summary>
		/// 카드의 번들 이름("carddata/카드이름"). checkExists 이면 그 번들이 없을 때 null.
		/// </summary>
		public static string BundleNameOfCardData(string cardName, bool checkExists = true)
		{
			if (string.IsNullOrEmpty(cardName))
				return null;

			// Invariant lowercasing keeps names culture independent. For example, "Abc" gives
			// "carddata/abc".
			var bundleName = CardDataBundlePrefix + cardName.ToLowerInvariant();
			if (checkExists && (Module == null || Module.IsAssetBundleExists(bundleName) == false))
				return null;

			return bundleName;
		}

		public static string BundleNameOfHQCardData(string cardName, bool checkExists = true)
		{
			// Derived from the default name, for example "carddata/abc_hq". An empty card name
			// gives null.
			var bundleName = BundleNameOfCardData(cardName, false);
			if (bundleName == null)
				return null;

			bundleName += HQCardBundleNameSuffix;
			// Only the HQ bundle's existence is checked, not the default one.
			if (checkExists && (Module == null || Module.IsAssetBundleExists(bundleName) == false))
				return null;

			return bundleName;
		}

		/// <summary>
		/// 앱이 쓸 에셋이 번들에 있는지 확인할지: 켜져 있으면(기본) 없는 번들이나 에셋을 오류로 알립니다.
		/// 있을 수도 없을 수도 있는 에셋(다운로드 연출의 초상화 등)을 읽는 동안에는 꺼 둡니다.
		/// </summary>
		public static bool CheckAppAssetValid = true;

		public static T LoadAsset<T>(string bundleName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			if (Module == null)
				return null;

			return Module.LoadAsset<T>(bundleName, assetName, showErrorLog && CheckAppAssetValid);
		}

		public static T[] LoadAllAssets<T>(string bundleName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			if (Module == null)
				return null;

			// Unlike LoadAsset, CheckAppAssetValid isn't applied here. Only showErrorLog controls
			// logging.
			return Module.LoadAllAssets<T>(bundleName, showErrorLog);
		}
	}
}
