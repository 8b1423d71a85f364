using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Melvezo;
using UnityEngine;

namespace ClientMV.AssetBundle
{
	// 에셋번들 목록과 적재(Settle). 에셋 서버 대신 이 기기의 폴더(설정 "AssetBundlePath", 없으면 persistentDataPath/AssetBundles)를 씁니다.
	// 그 폴더의 하위 폴더 하나가 에셋번들 하나입니다.
	public partial class AssetBundleModule
	{
		public const string BUNDLE_PATH_CONFIG_KEY = "AssetBundlePath";

		// 튜토리얼의 마지막 캠페인 스테이지(JoinBattleLineModule.TUTORIAL_CAMPAIGN_ID). 이 뒤로는 받을 번들을 모두 받고 진행합니다.
		public const int LastStageOfTutorial = 100002;

		bool initializeDone;

		class BundleEntry
		{
			public string Path;
			public UnityEngine.AssetBundle AssetBundle;

			public bool IsSettled
			{
				get { return AssetBundle != null; }
			}
		}

		// 번들을 다 받아서 게임을 시작할 수 있을 때.
		public class StartPlayMessage : MessageBase { }

		public class LoadingCompleteMessage : MessageBase { }

		// 번들을 내려받는 중.
		public class DownloadProgress : MessageBase
		{
			public string DescriptionText;
			public long DownloadedSize;
			public long TotalSize;
		}

		// 앱에 든 번들을 옮기는 중.
		public class InitializeProgress : MessageBase
		{
			public string DescriptionText;
			public int CurrentCount;
			public int TotalCount;
		}

		// 번들을 읽는 중.
		public class LoadingProgress : MessageBase
		{
			public string DescriptionText;
			public int CurrentLoadingCount;
			public int TotalLoadingCount;
		}

		// 더 내려받을 번들의 크기(바이트).
		public class DownloadableAssetBundleSizeMessage : MessageBase
		{
			public long DownloadTotalSize;
		}

		public class TryGetDownloadableAssetBundleSizeQuery : QueryBase
		{
			public long DownloadTotalSize;
		}

		// 로딩 다음 단계로 넘어가도 되는지(다운로드 연출이 끝났는지) 묻습니다.
		public class AllowToGoAfterLoadingStepQuery : QueryBase
		{
			public bool IsAllowed;
		}

		public class ValidBundlesQuery : QueryBase
		{
			public enum BundleType
			{
				All,
				CardData,
			}

			public BundleType FilterType;
			public List<string> ValidAssetBundleNames = new List<string>();
		}

		readonly Dictionary<string, BundleEntry> bundles = new Dictionary<string, BundleEntry>(StringComparer.OrdinalIgnoreCase);

		public static string BundleRootPath
		{
			get
			{
				var configured = GameSystem.Config != null ? GameSystem.Config.Get(BUNDLE_PATH_CONFIG_KEY) : null;
				return string.IsNullOrEmpty(configured) ? Path.Combine(Application.persistentDataPath, "AssetBundles") : configured;
			}
		}

		public override void OnRegistered()
		{
			ReadBundleFolder();
			InitRelatedModulesAfterSettleAppBundles();
		}

		/// <summary>
		/// 에셋 서버(assetHost) 대신 이 기기의 번들 폴더를 다시 읽습니다. 내려받을 것이 없으므로 곧바로 로딩을 마치고 StartPlayMessage 를 보냅니다.
		/// 로딩 다음 단계로는 다운로드 연출이 허락할 때(묻는 곳이 없으면 바로) 넘어갑니다.
		/// </summary>
		public IEnumerator Initialize(string assetHost, bool isTutorialEnd, bool useProgressiveDownload)
		{
			Debug.LogFormat("에셋 서버 {0} 대신 {1}의 번들을 씁니다.", assetHost, BundleRootPath);
			ReadBundleFolder();
			// 부른 쪽이 StartPlayMessage 를 기다리기 시작하도록 한 프레임 뒤에 진행합니다 (Chore.Execute 는 곧바로 첫 단계를 실행합니다)
			yield return WaitFor.Update();

			new DownloadableAssetBundleSizeMessage { DownloadTotalSize = 0 }.Dispatch();
			new LoadingProgress { CurrentLoadingCount = bundles.Count, TotalLoadingCount = bundles.Count }.Dispatch();
			new LoadingCompleteMessage().Dispatch();
			InitRelatedModulesAfterSettleAppBundles(); // 앱 번들의 데이터를 다시: 현지화 DLC 는 시작 장면이 정한 서버 주소에서 받습니다
			InitRelatedModulesAfterSettleOtherBundles();
			initializeDone = true;

			while (true)
			{
				var query = new AllowToGoAfterLoadingStepQuery();
				if (query.Query() == false || query.IsAllowed)
					break;
				yield return WaitFor.Update();
			}

			new StartPlayMessage().Dispatch();
		}

		[Handler]
		bool OnQuery(TryGetDownloadableAssetBundleSizeQuery query)
		{
			query.DownloadTotalSize = 0;
			return true;
		}

		[Handler]
		bool OnQuery(ValidBundlesQuery query)
		{
			query.ValidAssetBundleNames.Clear();
			foreach (var bundleName in bundles.Keys)
			{
				if (query.FilterType == ValidBundlesQuery.BundleType.All || bundleName.StartsWith(AssetBundleManager.CardDataBundlePrefix, StringComparison.OrdinalIgnoreCase))
					query.ValidAssetBundleNames.Add(bundleName);
			}
			return true;
		}

		void ReadBundleFolder()
		{
			bundles.Clear();
			var root = BundleRootPath;
			if (Directory.Exists(root) == false)
			{
				Debug.LogWarningFormat("에셋번들 폴더 {0}가 없습니다.", root);
				return;
			}

			// 파일이 든 폴더 하나가 번들 하나, 이름은 상대 경로("carddata/spiderman")입니다.
			foreach (var folder in Directory.GetDirectories(root, "*", SearchOption.AllDirectories))
			{
				if (Directory.GetFiles(folder).Length == 0)
					continue;

				var bundleName = folder.Substring(root.Length).TrimStart(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar).Replace(System.IO.Path.DirectorySeparatorChar, '/');
				bundles[bundleName] = new BundleEntry { Path = folder };
			}

			// 이 폴더의 번들은 내려받을 필요 없이 모두 쓸 수 있습니다.
			foreach (var bundleName in new List<string>(bundles.Keys))
				new AssetBundleManager.BundleAvailableMessage { BundleName = bundleName }.Dispatch();
		}

		/// <summary>
		/// 고화질 카드 번들이 있는지.
		/// </summary>
		public bool IsHQReady
		{
			get
			{
				foreach (var bundleName in bundles.Keys)
				{
					if (bundleName.EndsWith(AssetBundleManager.HQCardBundleNameSuffix, StringComparison.OrdinalIgnoreCase))
						return true;
				}
				return false;
			}
		}

		public override void OnUnregistering()
		{
			foreach (var bundle in bundles.Values)
			{
				if (bundle.IsSettled)
					bundle.AssetBundle.Unload(true);
			}
			bundles.Clear();
		}

		/// <summary>
		/// Initialize 의 번들 로딩이 끝날 때까지 기다립니다.
		/// </summary>
		public IEnumerator WaitDoneInitialize()
		{
			while (initializeDone == false)
				yield return WaitFor.Update();
		}

		public bool IsAssetBundleExists(string bundleName)
		{
			return bundleName != null && bundles.ContainsKey(bundleName);
		}

		// 번들을 메모리에 올립니다.
		public bool SettleAssetBundle(string bundleName)
		{
			BundleEntry bundle;
			if (bundles.TryGetValue(bundleName, out bundle) == false)
				return false;

			if (bundle.IsSettled == false)
				bundle.AssetBundle = UnityEngine.AssetBundle.LoadFromFile(bundle.Path);

			return bundle.IsSettled;
		}

		// 메모리에 올린 번들을 내립니다(그 번들에서 불러온 에셋은 남습니다).
		public void UnsettleAssetBundle(string bundleName)
		{
			BundleEntry bundle;
			if (bundleName == null || bundles.TryGetValue(bundleName, out bundle) == false || bundle.IsSettled == false)
				return;

			bundle.AssetBundle.Unload(false);
			bundle.AssetBundle = null;
		}

		public T LoadAsset<T>(string bundleName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			if (bundleName == null || SettleAssetBundle(bundleName) == false)
			{
				if (showErrorLog)
					Debug.LogErrorFormat("에셋번들 {0}이 존재하지 않습니다.", bundleName);
				return null;
			}

			var loadTo = bundles[bundleName].AssetBundle.LoadAsset(assetName, typeof(T)) as T;
			if (loadTo == null && showErrorLog)
				Debug.LogErrorFormat("에셋({0}, {1})가 해당 에셋번들 안에 존재하지 않습니다.", bundleName, assetName);
			return loadTo;
		}

		public T[] LoadAllAssets<T>(string bundleName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			if (bundleName == null || SettleAssetBundle(bundleName) == false)
			{
				if (showErrorLog)
					Debug.LogErrorFormat("에셋번들 {0}이 존재하지 않습니다.", bundleName);
				return null;
			}

			return bundles[bundleName].AssetBundle.LoadAllAssets<T>();
		}

		// 추가 번들(고화질 카드)을 다 받았을 때.
		public class DownloadAdditionalComplete : MessageBase { }

		// 추가로 받을 고화질 카드 번들이 있는지. 에셋 서버 대신, 번들 폴더에 있지만 아직 목록에 없는 고화질 번들을 봅니다.
		public bool IsAdditionalDownloadAvailable()
		{
			return FindAdditionalBundles().Count > 0;
		}

		// 번들 폴더의 고화질 번들을 목록에 더합니다. 더할 것이 없으면 onFail.
		public IEnumerator DownloadAdditional(Action onSuccess, Action onFail)
		{
			var additional = FindAdditionalBundles();
			if (additional.Count == 0)
			{
				onFail?.Invoke();
				yield break;
			}

			foreach (var pair in additional)
			{
				bundles[pair.Key] = new BundleEntry { Path = pair.Value };
				new AssetBundleManager.BundleAvailableMessage { BundleName = pair.Key }.Dispatch();
			}
			new DownloadAdditionalComplete().Dispatch();
			onSuccess?.Invoke();
		}

		// 목록의 고화질 번들을 모두 내립니다(테스트 메뉴). 번들 폴더의 파일은 남으므로 DownloadAdditional 로 다시 받을 수 있습니다.
		public void RemoveAllAdditional_DebugOnly()
		{
			foreach (var bundleName in new List<string>(bundles.Keys))
			{
				if (bundleName.EndsWith(AssetBundleManager.HQCardBundleNameSuffix, StringComparison.OrdinalIgnoreCase) == false)
					continue;

				UnsettleAssetBundle(bundleName);
				bundles.Remove(bundleName);
			}
		}

		Dictionary<string, string> FindAdditionalBundles()
		{
			var found = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			var root = BundleRootPath;
			if (Directory.Exists(root) == false)
				return found;

			foreach (var folder in Directory.GetDirectories(root, "*", SearchOption.AllDirectories))
			{
				if (Directory.GetFiles(folder).Length == 0)
					continue;

				var bundleName = folder.Substring(root.Length).TrimStart(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar).Replace(System.IO.Path.DirectorySeparatorChar, '/');
				if (bundleName.EndsWith(AssetBundleManager.HQCardBundleNameSuffix, StringComparison.OrdinalIgnoreCase) && bundles.ContainsKey(bundleName) == false)
					found[bundleName] = folder;
			}
			return found;
		}
	}
}
