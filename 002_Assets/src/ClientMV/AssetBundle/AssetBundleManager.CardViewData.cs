using EvtaRel.Data;
using Melvezo;
using Newtonsoft.Json;
using SELRINOR.Network;
using UnityEngine;

namespace ClientMV.AssetBundle
{
	// AssetBundleManager 의 카드 표시 데이터(viewData)와 플레이어 아바타 이름.
	public static partial class AssetBundleManager
	{
		/// <summary>
		/// 카드 번들의 viewData 를 읽습니다. 번들이나 에셋이 없으면 null.
		/// </summary>
		public static CardViewDataContainer LoadCardViewData(string cardName)
		{
			var textAsset = LoadAsset<TextAsset>(BundleNameOfCardData(cardName, false), "viewData", false);
			if (textAsset == null)
				return null;
			return JsonConvert.DeserializeObject<CardViewDataContainer>(textAsset.text);
		}

		/// <summary>
		/// "Me" 대신 쓸 이름: 사용자가 고른 아바타(프로필 이미지) 이름. 아직 없으면 그대로 둡니다.
		/// </summary>
		public static void FindPlayerAvatarName(ref string name)
		{
			var serverDataModule = GameSystem.FindModule<ServerDataModule>();
			if (serverDataModule != null && string.IsNullOrEmpty(serverDataModule.ProfileImage) == false)
				name = serverDataModule.ProfileImage;
		}
	}
}
