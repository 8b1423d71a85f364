/*
 * Shows the rewards of an instantly completed special mission stage in a popup. A
 * GenerateRewardCall message builds a won-duel message with no real duel behind it so the reward
 * module computes the stage reward. It then titles the popup with wave and difficulty text and
 * opens it. The open tween disables the confirm button and then starts reward playback in the
 * PlayRewardModule. The ExitPlayReward message re-enables the button. Confirming opens the mission
 * start modal for that stage, and closing cleans up the played rewards.
 */
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.DuelScene;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.SpecialMission
{
	public class InstantCompleteResultPopup : BasePopup
	{
		public class GenerateRewardCall : MessageBase
		{
			public int StageID { get; set; }
			public string StageNumText { get; set; }
		}

		public class Show : MessageBase
		{
			public bool IsShow;
		}

		[Injection]
		private RewardModule rewardModule;

		[SceneObject("./ConfirmButton")]
		private Button confirmButton;

		[SceneObject("./TitleImageGroup/TitleText")]
		private Text titleText;

		/// <summary>
		/// Set only by the GenerateRewardCall handler and read by the open tween and the confirm
		/// click, so generation must come first.
		/// </summary>
		private RewardModule.StageRewardResult rewardResult;

		protected override void Awake()
		{
			base.Awake();
			confirmButton.onClick.AddListener(OnConfirmButtonClick);
		}

		[Handler]
		private void OnHandler(Show msg)
		{
			base.gameObject.SetActive(msg.IsShow);
		}

		[Handler]
		private void OnHandle(GenerateRewardCall msg)
		{
			SpecialMissionData specialMissionData = DB.SpecialMissionDataManager.MissionDataTable[msg.StageID];
			// Only DuelType and IsWin are filled in, so the reward is computed as for a won
			// special mission duel.
			DuelSceneEndModule.DuelEndMessage winMessageFake = new DuelSceneEndModule.DuelEndMessage
			{
				DuelType = EvtaRel.Duel.DuelType.SpecialMission,
				IsWin = true
			};
			rewardResult = rewardModule.GenerateStageReward(winMessageFake, specialMissionData);
			StageDifficulty stageDifficulty = DB.SpecialMissionDataManager.GetStageDifficultyByID(specialMissionData.ID);
			// A difficulty label is added only for Hard stages; otherwise the title ends with a
			// trailing space.
			string difficultyText = (stageDifficulty != StageDifficulty.Hard) ? string.Empty : DB.LocalizationDataRepository.TranslateText($"Text/Difficulty/{stageDifficulty}");
			string waveMessageFormat = DB.LocalizationDataRepository.TranslateText("Text/DuelScene/InstructionFactoryBase/WaveMessageFormat");
			string waveText = string.Format(waveMessageFormat, msg.StageNumText);
			FontManager.CheckDefaultFont(titleText).text = waveText + " " + difficultyText;
			Open();
		}

		[Handler]
		private void OnHandle(PlayRewardModule.ExitPlayReward msg)
		{
			// Playback has ended, so the button disabled at open start can be used again.
			new LevelUpPopupMessage().Dispatch(null);
			confirmButton.interactable = true;
		}

		public override Tween GetOpenSequence()
		{
			Sequence sequence = DOTween.Sequence();
			sequence.OnStart(delegate
			{
				confirmButton.interactable = false;
			});
			sequence.Append(base.GetOpenSequence());
			sequence.OnComplete(delegate
			{
				PlayRewardModule playRewardModule = GameSystem.FindModule<PlayRewardModule>();
				playRewardModule.Initialize(rewardResult.Rewards);
				playRewardModule.PlayPresentation();
			});
			return sequence;
		}

		public override Tween GetCloseSequence()
		{
			// A destroyed popup yields no close tween at all.
			if (base.gameObject == null)
			{
				return null;
			}
			Sequence sequence = DOTween.Sequence();
			sequence.Append(base.GetCloseSequence());
			sequence.AppendCallbackFix(delegate
			{
				GameSystem.FindModule<PlayRewardModule>().CleanUpReward();
			});
			return sequence;
		}

		private void OnConfirmButtonClick()
		{
			SpecialMissionData specialMissionData = rewardResult.StageData as SpecialMissionData;
			int chapterNumberByID = DB.SpecialMissionDataManager.GetChapterNumberByID(specialMissionData.ID);
			// Reopens the mission start modal for the same stage, using the stage's chapter number
			// as the page.
			new ModalModule.OpenMissionStartMessage
			{
				TitleKey = specialMissionData.TitleKey,
				DescKey = specialMissionData.CommentKey,
				PageNum = chapterNumberByID,
				StageID = specialMissionData.ID,
				StageNum = specialMissionData.Number,
				Leader = specialMissionData.OpponentLeader
			}.Dispatch(null);
			SoundModule.PlayUISound(UISound.Confirm, confirmButton.gameObject);
			Close();
		}
	}
}
