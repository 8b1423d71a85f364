/*
 * Shows one event stage in a scroll list, built from an EventStageScrollData entry. SetData fills
 * the leader card, the texts, the remaining play count and the locked or cleared state, then picks
 * first-win or repeat rewards for the fixed reward slots. The start button either dispatches
 * SelectEventStage and records a history entry, or opens a gold ticket purchase popup when the
 * stage can no longer be played but can be bought.
 */
using ClientMV.ReddotIndicator;
using ClientMV.UI;
using ClientMV.UI.StateSelector;
using System.Collections.Generic;
using UnityEngine;
using ClientMV.Data;
using Melvezo;
using System;
using ClientMV.Localization;
using UnityEngine.UI;
using ClientMV.UI.Modal;
using ClientMV.Sound;
using EvtaRel;
using DrasaBex;

namespace ClientMV.UI
{
	using static ClientMV.Data.DB;
	using StageState = ClientMV.Data.StageState;
	/// <summary>
	/// Input for one stage row: the stage, the leader card name, the number of times it was
	/// cleared, and whether it is the daily stage.
	/// </summary>
	public class EventStageScrollData : IScrollItemData
	{
		public EventModeStageData StageData;
		public string CardName;
		public int ClearCount;
		public bool IsDailyStage;
	}

	public class EventStageScrollItem : ScrollItem
	{
		/// <summary>
		/// Dispatched with the chosen stage's ID when a playable stage is started.
		/// </summary>
		public class SelectEventStage : MessageBase
		{
			public int StageDataID;
			public bool UseEntranceTicket;
		}

		[SceneObject("./")]
		private StateSelector_V3 selector;
		[SceneObject("./CARD_Leader")]
		private CardView cardView;
		[SceneObject("./Text_Title")]
		private Text titleText;
		[SceneObject("./Text_Comment")]
		private Text commentText;
		[SceneObject("./StageNumberText")]
		private Text stageNumberText;
		[SceneObject("./RewardsItemGroup")]
		private Transform rewardGroup;
		[SceneObject("./Text_PlayableCount")]
		private Text playableCountText;
		[SceneObject("./StartButton")]
		private Button startButton;
		[SceneObject("./StartButton")]
		private StatusSelector startButtonSelector;

		/// <summary>
		/// Kept from SetData so that the start button can decide between playing and buying.
		/// </summary>
		private EventModeStageData stageData;
		private int clearCount;
		private List<RewardItem> rewardItemList;

		public class RewardItem
		{
			public GameObject Root;
			public RewardIcon RewardIcon;
			public Text CountText;
		}

		/// <summary>
		/// Builds one reward slot per child of the reward group. Each slot needs a RewardIcon and a
		/// child named "Text", and SetRewardList relies on this list being ready.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			startButton.onClick.AddListener(OnClick_StartButton);
			rewardItemList = new List<RewardItem>();
			for (int i = 0; i < rewardGroup.childCount; i++)
				rewardItemList.Add(new RewardItem
				{
					Root = rewardGroup.GetChild(i).gameObject,
					RewardIcon = rewardGroup.GetChild(i).GetComponentInChildren<RewardIcon>(),
					CountText = rewardGroup.GetChild(i).FindChildByName("Text").GetComponent<Text>()
				});
		}

		public override void SetData(IScrollItemData scrollData)
		{
			if (scrollData is EventStageScrollData)
			{
				EventStageScrollData eventStageScrollData = scrollData as EventStageScrollData;

				stageData = eventStageScrollData.StageData;
				clearCount = eventStageScrollData.ClearCount;

				cardView.Set(
					CardDataRepository.GetCardData(eventStageScrollData.CardName), 1, 0);
				titleText.SetTextTranslator(stageData.TitleKey);
				commentText.SetTextTranslator(stageData.CommentKey);
				stageNumberText.CheckDefaultFont().text = stageData.Number.ToString();
				// The remaining plays never drop below zero, so a maximum of 3 with 5 clears shows
				// "0/3".
				playableCountText.CheckDefaultFont().text = $"{Mathf.Max(0, stageData.MaxClearCount - clearCount)}/{stageData.MaxClearCount}";

				// A locked stage shows no new mark, and this branch leaves the button's
				// interactable state unchanged.
				if (stageData.ClearData.State == StageState.NotCleared)
				{
					selector.Set("Locked");
					startButtonSelector.Set(ReddotIndicatorModule.NEW_MARK_OFF);
				}
				else
				{
					// A stage that can no longer be played stays pressable only if its entry can
					// be purchased.
					bool available = stageData.IsAvailable(clearCount);
					startButton.interactable = true;
					if (available)
						selector.Set("ToClear");
					else
					{
						selector.Set("Cleared");
						startButton.interactable = stageData.IsPurchasable();
					}
					// The daily stage takes its mark from the DailyStage indicator status, while
					// other stages show the mark whenever they are playable.
					if (eventStageScrollData.IsDailyStage)
					{
						ReddotIndicatorModule reddotModule = GameSystem.FindModule<ReddotIndicatorModule>();
						bool isActive = reddotModule.GetContentStatus(IndicatorData.DailyStage);
						startButtonSelector.Set(isActive ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF);
					}
					else
						startButtonSelector.Set(available ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF);
				}
			}

			SetRewardList();
		}

		void SetRewardList()
		{
			EventModeModule.IsCleaerQuery query = new EventModeModule.IsCleaerQuery();
			query.StageId = stageData.ID;
			var result = query.Query(null);
			// Shows first-win rewards until the stage reports as cleared, and repeat rewards after
			// that.
			var rewardString = result == false ? stageData.FirstWinReward : stageData.RepeatWinReward;
			List<ProductData> rewardDataList = RewardDataRepository.GetAvilableRewardList(rewardString);

			// Rewards beyond the number of slots are not shown, and unused slots are hidden.
			for (int i = 0; i < rewardItemList.Count; i++)
			{
				var rewardItem = rewardItemList[i];
				if (i < rewardDataList.Count)
				{
					var rewardData = rewardDataList[i];
					rewardItem.Root.SetActive(true);

					rewardItem.RewardIcon.SetData(rewardData);
					rewardItem.CountText.CheckDefaultFont().text = rewardData.Count.ToString();
				}
				else
				{
					rewardItem.Root.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Rechecks availability at click time, using the clear count stored by SetData.
		/// </summary>
		void OnClick_StartButton()
		{
			SoundModule.PlayUISound(UISound.Click, startButton.gameObject);
			if (stageData.IsAvailable(clearCount))
			{
				// The same action is run now and also stored in a "Popup2" history entry, so
				// navigating back through history reopens the stage selection.
				Action openStageSelectUI = () =>
				{
					SelectEventStage task = new SelectEventStage
					{
						StageDataID = stageData.ID,
					};
					task.Dispatch(null);
				};
				openStageSelectUI();
				MVStateModule.AddHistory toClearUIHistory = new MVStateModule.AddHistory();
				toClearUIHistory.Name = "Popup2";
				toClearUIHistory.Action = openStageSelectUI;
				toClearUIHistory.Dispatch(null);
			}
			else if (stageData.IsPurchasable())
			{
				// The price is looked up under the ticket name plus "Price". If it is missing, the
				// click does nothing, and a found price is charged in gold.
				int price = 0;
				if (CommonConstants.TryGetValue(stageData.EntranceTicket + "Price", out price))
				{
					SoundModule.PlayUISound(UISound.Click, startButton.gameObject);
					ModalModule.OpenStageTicketPurchasePopup task = new ModalModule.OpenStageTicketPurchasePopup();
					task.StageID = stageData.ID;
					task.MoneyType = MoneyType.Gold;
					task.Price = price;
					task.Dispatch(null);
				}
			}
		}
	}
}
