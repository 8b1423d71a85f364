/*
 * Shows the outcome of a ranked or arena duel. The Initialize handler picks the title and
 * background by duel type, shows the win or lose state, greys out the leader card on a loss, and
 * locks every button. The buttons unlock when PlayRewardModule sends ExitPlayReward, and the
 * additional-reward button unlocks only if drop rewards were given. If the player won, a victory
 * particle effect plays 0.4 seconds after the scene transition completes. Initialize must come
 * before the other two handlers, because they read the isWin and isAdditionalReward values it
 * sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using ClientMV.Localization;
using static ClientMV.Presentation.SceneTransition;
using ClientMV.UI.StateSelector;
using ClientMV.Sound;
using Sirenix.OdinInspector;
using System.Linq;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV.UI.Rank
{
	using static ClientMV.Data.DB;
	class RankResultUI : MVUIPartBehaviour
	{
		[SceneObject("./BackgroundImage")]
		private Image backgroundImage;

		[SceneObject("./Gradation2")]
		private GameObject gradation;

		[SceneObject("./HistoryButton")]
		private Button historyButton;

		[SceneObject("Button_AdditionalReward")]
		private Button additionalRewardButton;

		/// <summary>
		/// Uses the same object as additionalRewardButton; this component switches its new-mark
		/// state.
		/// </summary>
		[SceneObject("Button_AdditionalReward")]
		private StateSelector_V3 additionalRewardButtonSelector;
		
		[SceneObject("./Title")]
		private StateSelector_V3 titleSelector;

		[SceneObject("./TitleText")]
		private Text titleText;

		[SceneObject("./CARD_Leader")]
		private CardView cardView;

		[SceneObject("./CARD_Leader/Character")]
		private UIEffect cardViewUIEffect;

		[SceneObject("./NoRewards")]
		private GameObject noRewards;

		[SceneObject("./GoToMenuButton")]
		private Button goToMenuButton;

		[SceneObject("./SearchOpponentButton")]
		private Button nextDuelButton;


		[SceneObject("./Fx_UIVictory_Front")]
		private ParticleSystem fx_UIVictory_Front;

		[SceneObject("./Fx_UIVictory_Mid")]
		private ParticleSystem fx_UIVictory_Mid;

		[SceneObject("./Fx_UIVictory_Back")]
		private ParticleSystem fx_UIVictory_Back;

		/// <summary>
		/// Set by Initialize and read when the scene transition completes, to decide whether the
		/// victory effect plays.
		/// </summary>
		Boolean isWin;
		/// <summary>
		/// Set by InitializeDropRewards; decides whether the additional-reward button unlocks after
		/// the reward sequence ends.
		/// </summary>
		bool isAdditionalReward;


		public class Initialize : MessageBase
		{
			public DuelType DuelType;
			public Boolean IsWin;
			public Boolean IsReward;
			public String MyLeader;
			public PVPTierData ToTier;
			public List<ProductData> DropRewards;
		}

		public class GoToMenu : MessageBase { }
		public class PlayNextDuel : MessageBase { }
		public class ShowHistory : MessageBase { }

		protected override void Awake()
		{
			base.Awake();

			goToMenuButton.onClick.AddListener(() =>
			{
				new GoToMenu().Dispatch();
				SoundModule.PlayUISound(UISound.Click, goToMenuButton.gameObject);
			});

			nextDuelButton.onClick.AddListener(() =>
			{
				new PlayNextDuel().Dispatch();
				SoundModule.PlayUISound(UISound.Click, nextDuelButton.gameObject);
			});
			historyButton.onClick.AddListener(() =>
			{
				new ShowHistory().Dispatch();
				SoundModule.PlayUISound(UISound.Click, historyButton.gameObject);
			});

			// The feature flag is read only once, in Awake, so a change later has no effect on
			// this screen.
			historyButton.SetActive(FeatureMatrix.Get("History") == FeatureOption.Enable);
			// The effects start hidden and only appear for a win.
			ResetUIVictoryEffect();
		}

		[Handler]
		void Handler(Initialize msg)
		{
			// For any duel type not listed here, the title and background keep whatever they held
			// before.
			if (msg.DuelType == DuelType.LabArena)
			{
				titleText.SetTextTranslator("Text/UIHistory/UIHistoryData/Name/LabArena");
				gradation.SetActive(true);
				backgroundImage.sprite = BundleResources.Load<Sprite>("Images/Battlefield/Background/bg_laboratory");
			}
			else if (msg.DuelType == DuelType.RankingPVP)
			{
				titleText.SetTextTranslator("Text/UIHistory/UIHistoryData/Name/RankingArena");
				gradation.SetActive(true);
				// For this and the remaining branches ToTier must be set, because its Image (and
				// for some, its Index) is read.
				backgroundImage.sprite = BundleResources.Load<Sprite>(msg.ToTier.Image);
			}
			else if (msg.DuelType == DuelType.RankingPVE)
			{
				// The translated title takes the one-based tier number as its format argument.
				titleText.SetTextTranslator("Text/RankStandbyScene/Root/Rank Canvas/NotchSupport/RankPage/RankContainer/TitleGroup/Text_StageNameTitle/8248C2C0", msg.ToTier.Index + 1);
				gradation.SetActive(false);
				backgroundImage.sprite = BundleResources.Load<Sprite>(msg.ToTier.Image);
			}
			else if (msg.DuelType == DuelType.BlitzPVP)
			{
				titleText.SetTextTranslator("Text/UIHistory/UIHistoryData/Name/RankingBlitz");
				gradation.SetActive(true);
				backgroundImage.sprite = BundleResources.Load<Sprite>(msg.ToTier.Image);
			}
			else if (msg.DuelType == DuelType.BlitzServerPVE)
			{
				titleText.SetTextTranslator("Text/UIHistory/UIHistoryData/Name/SlotPVP");
				// The tier number is appended after the translated text, for example "<title> 3"
				// when ToTier.Index is 2.
				titleText.text = $"{titleText.text} {msg.ToTier.Index + 1}";
				gradation.SetActive(false);
				backgroundImage.sprite = BundleResources.Load<Sprite>(msg.ToTier.Image);
			}

			noRewards.SetActive(!msg.IsReward);
			InitializeDropRewards(msg.DropRewards);
			titleSelector.Set(msg.IsWin ? "Win" : "Lose");
			cardView.Set(CardDataRepository.GetCardData(msg.MyLeader), 1, 0);
			// The leader card turns grey on a loss and keeps full colour on a win.
			cardViewUIEffect.UseGrayscale = !msg.IsWin;

			// All buttons stay locked until the ExitPlayReward handler below unlocks them.
			goToMenuButton.interactable = false;
			nextDuelButton.interactable = false;
			historyButton.interactable = false;
			additionalRewardButton.interactable = false;

			isWin = msg.IsWin;
		}

		[Handler]
		void Handler(CompletedTransition msg)
		{
			if (isWin)
			{
				ShowUIVictoryEffect();
			}
		}

		[Handler]
		void OnHandle(PlayRewardModule.ExitPlayReward msg)
		{
			goToMenuButton.interactable = true;
			nextDuelButton.interactable = true;
			historyButton.interactable = true;
			// Unlocks only when InitializeDropRewards found at least one drop reward.
			additionalRewardButton.interactable = isAdditionalReward;
		}

		[ButtonAttribute(ButtonSizes.Large), DisableInEditorMode]
		void ResetUIVictoryEffect()
		{
			fx_UIVictory_Front.SetActive(false);
			fx_UIVictory_Mid.SetActive(false);
			fx_UIVictory_Back.SetActive(false);
			fx_UIVictory_Mid.SetActive(false);
			fx_UIVictory_Back.SetActive(false);
		}

		[ButtonAttribute(ButtonSizes.Large), DisableInEditorMode]
		void ShowUIVictoryEffect()
		{
			Chore.Execute(DelayedPlayUIVictoryEffect);
		}

		/// <summary>
		/// Started through Chore, it waits 0.4 seconds and then activates and plays all three
		/// particle layers.
		/// </summary>
		IEnumerator DelayedPlayUIVictoryEffect()
		{
			yield return WaitFor.Seconds(0.4f);
			fx_UIVictory_Front.SetActive(true);
			fx_UIVictory_Mid.SetActive(true);
			fx_UIVictory_Back.SetActive(true);
			fx_UIVictory_Front.Play();
			fx_UIVictory_Mid.Play();
			fx_UIVictory_Back.Play();
		}


		private void InitializeDropRewards(List<ProductData> dropRewardsProductList)
		{
			// An empty list leaves the button without a new mark and keeps it locked after the
			// reward sequence.
			if (dropRewardsProductList.Count < 1)
			{
				isAdditionalReward = false;
			}
			else
			{
				isAdditionalReward = true;

				additionalRewardButtonSelector.Set(ReddotIndicator.ReddotIndicatorModule.NEW_MARK_ON);
				// The listener captures this reward list, so the popup shows the rewards from the
				// Initialize call that added it, with StageId 0.
				additionalRewardButton.onClick.AddListener(() =>
				{
					// A click clears the new mark before the popup opens.
					additionalRewardButtonSelector.Set(ReddotIndicator.ReddotIndicatorModule.NEW_MARK_OFF);
					SoundModule.PlayUISound(UISound.Click, additionalRewardButton.gameObject);
					new ModalModule.OpenInfinityTotalRewardPopup
					{
						RewardList = dropRewardsProductList,
						StageId = 0,
					}.Dispatch();
				});
			}
		}
	}
}
