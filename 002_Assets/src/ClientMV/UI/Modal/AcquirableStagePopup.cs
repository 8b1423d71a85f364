/*
 * Card source popup. Show stores the card name, sets the translated card title and clones a hidden
 * sample text once per stage id returned by CardModule. It shows the empty text when there are no
 * stages, and shows the gold purchase button only for an owned card that can be bought with gold.
 * The purchase button opens the card purchase popup with the stored name, and a CloseMessage from
 * that popup closes this one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;

namespace ClientMV.UI.Modal
{
	/// <summary>
	/// 카드 획득처 팝업: 반복 승리 보상으로 카드를 주는 스테이지 목록과 골드 구매 버튼
	/// </summary>
	public class AcquirableStagePopup : BasePopup
	{
		/// <summary>
		/// 카드 구매를 마치면 CardPurchasePopup 이 보낸다.
		/// </summary>
		public class CloseMessage : MessageBase { }

		[SceneObject("./Background")]
		BackgroundTrigger bgTrigger;

		[SceneObject("./Frame/Button_Close")]
		Button closeButton;

		[SceneObject("./Frame/Text_CardName")]
		Text cardNameText;

		[SceneObject("./Frame/StageList/StageItem")]
		Text stageItemSample;

		[SceneObject("./Frame/Text_Empty")]
		GameObject emptyText;

		[SceneObject("./Frame/Button_Purchase")]
		Button purchaseButton;

		/// <summary>
		/// Set by Show and read later by the purchase button's listener.
		/// </summary>
		string cardName;

		protected override void Awake()
		{
			base.Awake();

			bgTrigger.AddListener(Close);
			closeButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Cancel, closeButton.gameObject);
				Close();
			});
			purchaseButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Click, purchaseButton.gameObject);
				new ModalModule.OpenCardPurchasePopup { CardName = cardName }.Dispatch();
			});
			// The sample stays hidden; only the clones made in Show become visible.
			stageItemSample.SetActive(false);
		}

		public void Show(string cardName)
		{
			this.cardName = cardName;

			var cardData = DB.CardDataRepository.GetCardData(cardName);
			FontManager.CheckDefaultFont(cardNameText).text = DB.LocalizationDataRepository.TranslateText(cardData.currentAliasKey);

			var query = new CardModule.GetAcquirableStageIdList { CardName = cardName };
			// A failed query counts as having no stages.
			List<int> stageIdList = query.Query() ? query.AcquirableStageIdList : new List<int>();

			foreach (var stageId in stageIdList)
			{
				// Each clone goes under the sample's parent, so the clones line up in the same
				// list.
				var item = Instantiate(stageItemSample, stageItemSample.transform.parent);
				item.SetActive(true);
				FontManager.CheckDefaultFont(item).text = GetStageTitle(stageId);
			}
			emptyText.SetActive(stageIdList.Count == 0);

			bool isMyCard = new CardModule.IsMyCard { CardName = cardName }.Query();
			purchaseButton.SetActive(isMyCard && cardData.IsPurchasableByGold());

			Open();
		}

		/// <summary>
		/// Tries campaign stages first, then special missions, and falls back to the plain id text.
		/// An id found in both tables gets the campaign title.
		/// </summary>
		string GetStageTitle(int stageId)
		{
			CampaignStageData campaignStage;
			if (DB.CampaignStageDataManager.stageDataTable.TryGetValue(stageId, out campaignStage))
			{
				return DB.LocalizationDataRepository.TranslateText(campaignStage.TitleKey);
			}

			SpecialMissionData missionStage;
			if (DB.SpecialMissionDataManager.MissionDataTable.TryGetValue(stageId, out missionStage))
			{
				return DB.LocalizationDataRepository.TranslateText(missionStage.TitleKey);
			}

			return stageId.ToString();
		}

		[Handler]
		void OnHandle(CloseMessage msg)
		{
			Close();
		}
	}
}
