/*
 * Loads assets asynchronously from bundles listed in the module's bundle table, as chores that run
 * one step at a time. Each method checks that the bundle name is registered. If the bundle is not
 * yet in memory, it settles it, then waits on Unity's asynchronous request. The result is yielded
 * as the final step, and showErrorLog decides whether missing bundles or assets are logged.
 */
using System.Collections.Generic;
using Ionic.Zip;
using ClientMV.Presentation;
using Ionic.Zlib;
using Melvezo;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace ClientMV.AssetBundle
{
	public partial class AssetBundleModule : Module
	{
		public IEnumerator<ChoreReturn<T[]>> LoadAllAssetsAsync<T>(string bundleName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			if (IsAssetBundleExists(bundleName) == false)
			{
				if (showErrorLog)
					Debug.LogErrorFormat("에셋번들 {0}이 존재하지 않습니다.", bundleName);
				
				yield return ChoreReturn.ReturnNull<T[]>(null);
			}

			T[] loadTo = null;

			if (bundles.TryGetValue(bundleName, out var bundle))
			{
				//로드하는 용도인데, 이전 번들로드의 dependency가 있을 수도 있으니
				if (bundle.IsSettled == false)
					SettleAssetBundle(bundleName);

				var request = bundle.AssetBundle.LoadAllAssetsAsync<T>();
				yield return ChoreReturn.Control(WaitFor.Async(request));

				// Converting with "as T" turns elements of another type into null entries, and a
				// null allAssets gives a null array.
				loadTo = request.allAssets == null ? null : System.Array.ConvertAll(request.allAssets, a => a as T);
			
				if (showErrorLog)
				{
					if (loadTo == null || loadTo.Length == 0)
						Debug.LogErrorFormat("에셋번들 {0}가 로드되지 않았거나, 그 안에 에셋이 존재하지 않습니다.", bundleName);
				}
	            
				request = null;
			}

			yield return ChoreReturn.Return(loadTo);
		}

		public IEnumerator<ChoreReturn<T>> LoadAssetAsync<T>(string bundleName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			if (IsAssetBundleExists(bundleName) == false)
			{
				if (showErrorLog)
					Debug.LogErrorFormat("에셋번들 {0}이 존재하지 않습니다.", bundleName);

				// An unregistered bundle ends the chore here with a default (null) result.
				yield return ChoreReturn.ReturnNull<T>(default(T));
				yield break;
			}

			T loadTo = null;

			// A bundle's AssetBundle stays null until it is settled, so it is loaded from its
			// folder first.
			if (bundles.TryGetValue(bundleName, out var bundle))
			{
				//로드하는 용도인데, 이전 번들로드의 dependency가 있을 수도 있으니
				if (bundle.IsSettled == false)
					SettleAssetBundle(bundleName);

				var request = bundle.AssetBundle.LoadAssetAsync(assetName, typeof(T));
				yield return ChoreReturn.Control(WaitFor.Async(request));

				loadTo = (T)request.asset;

				if (showErrorLog)
				{
					if (loadTo == null)
					{
						string errorMsg = string.Format("에셋({0}, {1})가 로드되지 않았거나, 해당 그 에셋번들 안에 에셋이 존재하지 않습니다.", bundleName, assetName);

						// When T's type name contains "Voice", a missing asset is only logged as a
						// warning.
						if (!typeof(T).ToString().Contains("Voice"))
							Debug.LogError(errorMsg);
						else
							Debug.LogWarning(errorMsg);
					}
				}

				request = null;
			}

			yield return ChoreReturn.Return(loadTo);
		}
	}
}
