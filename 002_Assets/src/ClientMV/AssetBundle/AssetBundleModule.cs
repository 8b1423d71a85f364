using System;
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

		class BundleEntry
		{
			public string Path;
			public UnityEngine.AssetBundle AssetBundle;

			public bool IsSettled
			{
				get { return AssetBundle != null; }
			}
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
			bundles.Clear();
			var root = BundleRootPath;
			if (Directory.Exists(root) == false)
			{
				Debug.LogWarningFormat("에셋번들 폴더 {0}가 없습니다.", root);
				return;
			}

			foreach (var folder in Directory.GetDirectories(root))
				bundles[System.IO.Path.GetFileName(folder)] = new BundleEntry { Path = folder };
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
	}
}
