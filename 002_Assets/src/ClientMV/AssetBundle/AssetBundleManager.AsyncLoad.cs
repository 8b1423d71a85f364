using System;
using System.Collections.Generic;
using Ionic.Zlib;
using Melvezo;
using UnityEngine;
using EvtaRel;
using static ClientMV.Data.DB;

namespace ClientMV.AssetBundle
{
	public static partial class AssetBundleManager
	{
		//이름만 보고 에셋번들에서 에셋을 로드하는 유틸함수 리스트. 이전에 쓰던 에셋번들 로드 방식을 변경하려면 이 인터페이스를 수정하면 됨.
		//예전방식에선 확장자가 없음을 유의.

		public static IEnumerator<ChoreReturn<T>> LoadAssetAsync<T>(string bundleName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			// With no AssetBundleModule registered, this yields null instead of failing.
			if (Module == null)
			{
				yield return ChoreReturn.Return(default(T));
				yield break;
			}

			// An error is logged only when both the caller and CheckAppAssetValid allow it.
			var source = WaitFor.Return<T>(Module.LoadAssetAsync<T>(bundleName, assetName, showErrorLog && CheckAppAssetValid));
			yield return ChoreReturn.Control(source);
			yield return ChoreReturn.Return(source.Value);
		}

		/// <summary>
		/// 설정된 해상도에 따라 카드 에셋을 불러옵니다.
		/// 불러온 자원이 Null이면 다음 단계로 진행합니다.
		/// 1. low resolution 번들(defaultBundle)에서 불러옵니다.
		/// 2. 그래도 없다면 기본 카드 이름으로 defaultBundle에서 불러옵니다.
		/// </summary>
		public static IEnumerator<ChoreReturn<T>> LoadCardAssetAsync<T>(string cardName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			//billboard와 viewData는 항상 defaultBundle에 들어있게끔 리소스 구성되어있음.
			bool loadHighResolution = assetName != "viewData" && assetName != "billboard"
				&& CardDataImageInfo.CurrentImageResolution == CardDataImageResolution.High;

			// viewData and billboard always come from the default bundle. Other assets use the HQ
			// bundle only at High resolution.
			var source = loadHighResolution
				? WaitFor.Return<T>(LoadHQCardAssetAsync<T>(cardName, assetName, showErrorLog))
				: WaitFor.Return<T>(LoadDefaultResolutionCardAssetAsync<T>(cardName, assetName, showErrorLog));
			yield return ChoreReturn.Control(source);

			//default 번들에서 불러옴.
			if (source.Value == null)
			{
				// This runs whenever the first load returned null, whichever bundle it used.
				source = WaitFor.Return<T>(LoadDefaultResolutionCardAssetAsync<T>(cardName, assetName, showErrorLog));
				yield return ChoreReturn.Control(source);
			}

			if (source.Value == null)
			{
				// As a last resort, the default card's name from the repository is used.
				var newCardName = CardDataRepository.GetDefaultCardName(cardName);
				source = WaitFor.Return<T>(LoadDefaultResolutionCardAssetAsync<T>(newCardName, assetName, showErrorLog));
				yield return ChoreReturn.Control(source);
			}

			yield return ChoreReturn.Return(source.Value);
		}

		public static IEnumerator<ChoreReturn<T>> LoadDefaultResolutionCardAssetAsync<T>(string cardName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			// Existence isn't checked here. A missing bundle is left to the module's load, which
			// yields null.
			var bundleData = BundleNameOfCardData(cardName, false);
			var source = WaitFor.Return<T>(LoadAssetAsync<T>(bundleData, assetName, showErrorLog));
			yield return ChoreReturn.Control(source);
			yield return ChoreReturn.Return(source.Value);
		}

		/// <summary>
		/// 고화질용 에셋 불러오기
		/// 고화질 번들에서 prefix를 붙인 이름으로 로드합니다.
		/// </summary>
		public static IEnumerator<ChoreReturn<T>> LoadHQCardAssetAsync<T>(string cardName, string assetName, bool showErrorLog = true) where T : UnityEngine.Object
		{
			var bundleName = BundleNameOfHQCardData(cardName, false);
			// For example, card "Abc" and asset "character" load "hq_character" from
			// "carddata/abc_hq".
			var source = WaitFor.Return<T>(LoadAssetAsync<T>(bundleName, HQCardAssetPrefix + assetName, showErrorLog));
			yield return ChoreReturn.Control(source);
			yield return ChoreReturn.Return(source.Value);
		}
	}
}
