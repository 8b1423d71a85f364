/*
 * Builds the popup that offers a paid skip ahead in infinity mode and turns the player's choice
 * into duel actions. On the first showing, tracked by a saved preference flag, Initialize slides a
 * character box in, then shows the speech bubble, then scales the frame up, and only then enables
 * the background tap. On later showings the frame sits in its plain position and the background
 * tap is active at once. In both cases the title and cost are filled from the skip data for the
 * current duel stage. Cancel and background tap close without skipping, while the instant button
 * queues a skip action.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using DG.Tweening;
using Sirenix.OdinInspector;
using ClientMV.Data;
using ClientMV.UI.StateSelector;
using ClientMV.UI.Modal;
using ClientMV.Sound;
using ClientMV.Localization;
using ClientMV.Cutscene;
using ClientMV.DuelScene;
using EvtaRel.Duel.Action;

namespace ClientMV.UI.InfinityMode
{
    using static ClientMV.Data.DB;
    public class AutoInstantPopup : BasePopup
	{
		public const string INFINITY_SKIP_KEY = "Infinity_Skip_Popup";
        
		[SceneObject("./Background")]
		private BackgroundTrigger bgTrigger;
        [SceneObject("./Frame")]
        private GameObject frame;
		[SceneObject("./Button_Cancel")]
		private Button cancelButton;
        [SceneObject("./Button_Instant")]
		private Button instantButton;
        [SceneObject("./CharacterBox")]
        private CharacterBox characterBox;
        [SceneObject("./Vanish Point")]
        private CharacterBoxTemplate vanishPoint;
        [SceneObject("./SpeechBubble")]
        private SpeechBubble speechBubble;
        [SceneObject("./CostText")]
        private Text costText;
        [SceneObject("./TitleText")]
        private Text titleText;

		readonly string SPEAKER_NAME = "Badcop";
		Vector3 characterBoxFrom = new Vector3(-666, 152, 0);
		Vector3 characterBoxTo = new Vector3(-135, 152, 0);

		Vector3 FrameWithCharacterBox = new Vector3 (0, -36, 0);
		Vector3 FrameWithoutCharacterBox = new Vector3 (0, 0, 0);

        protected override void Awake()
		{
			base.Awake();

			// Background tap and cancel do the same work: they pass false to the duel scene's
			// skip-button check, play the confirm sound and close. The duel scene lookup is
			// guarded because it can return null.
			bgTrigger.AddListener(() => 
			{
				var duel = GameSystem.FindModule<DuelSceneMainModule>();
				if (duel != null)
				{
					duel.CheckAndShowInfinitySkipButton(false);
				}

				SoundModule.PlayUISound(UISound.Confirm, bgTrigger);
				Close();
			});
			cancelButton.onClick.AddListener(() => 
			{
                var duel = GameSystem.FindModule<DuelSceneMainModule>();
                if (duel != null)
                {
                    duel.CheckAndShowInfinitySkipButton(false);
                }

				SoundModule.PlayUISound(UISound.Confirm, cancelButton);
				Close();
			});
            instantButton.onClick.AddListener(() =>
			{
				var module = GameSystem.FindModule<DuelModule>();
				if (module != null)
				{
					// The action is tagged with the local player's number from the running duel.
					// With no duel module the popup still closes, but no action is queued.
					var action = new SkipInfinityAction(module.Duel.MyPlayerNo);
					module.AddDuelAction(action);
				}

				SoundModule.PlayUISound(UISound.Confirm, instantButton);
				Close();
			});
		}

		public void Initialize()
		{
			var prefs = GameSystem.FindModule<PlayerPrefsModule>();
			if (prefs != null && prefs.GetBool(INFINITY_SKIP_KEY) == false)
			{
				// The flag is saved at once, so the animated intro does not play again even if
				// this popup is closed before the intro finishes.
				prefs.SaveBoolIfChanged(INFINITY_SKIP_KEY, true);

                // The background tap stays off until PopupScaleAnimation completes, so the intro
                // chain is not closed by a tap partway through.
                bgTrigger.SetTriggerActive(false);
				frame.transform.localScale = new Vector3(0, 0, 1);
				frame.transform.localPosition = FrameWithCharacterBox;

				var cardData = CardDataRepository.GetCardData(SPEAKER_NAME);
				var speechTemplateData = new CharacterBoxTemplateData(vanishPoint);

				string sayText = LocalizationDataRepository.TranslateText("Text/InfinityMode/AutoInstance/BadcopSay");

				speechBubble.SetActive(false);
				characterBox.SetActive(true);

				characterBox.Initialize(cardData, speechTemplateData);
				characterBox.PlayAppearance(characterBoxFrom, characterBoxTo, () =>
				{
					OpenSpeechBubble(characterBox.transform.localPosition + characterBox.GetSpeechBubbleOffset(), sayText, characterBox.FacePivot.gameObject);
				});
			}
			else 
			{
				frame.transform.localPosition = FrameWithoutCharacterBox;
				bgTrigger.SetTriggerActive(true);

				characterBox.SetActive(false);
				speechBubble.SetActive(false);
			}

			var duel = GameSystem.FindModule<DuelModule>();
			if(duel != null)
			{
				InfinitySkipData skipData = InfinityModeDataRepository.GetSkipData(duel.Duel.StageID);
				if(skipData != null)
				{
					// The title names the stage after the last one skipped to. For example,
					// StageIDTo 12 looks up stage data for ID 13 and shows that stage's Number.
					int nextStageID = skipData.StageIDTo + 1;
					InfinityStageData toData = InfinityModeDataRepository.GetStageData(nextStageID);
					titleText.CheckDefaultFont().text = string.Format(KoreanFormatter.CurrentInfo, LocalizationDataRepository.TranslateText("Text/InfinityMode/AutoInstance/Desc"), toData.Number);
					costText.CheckDefaultFont().text = skipData.CostCount.ToString();
				}
			}
		}

		void OpenSpeechBubble(Vector3 position, string text, GameObject target)
		{
			speechBubble.SetActive(true);
			speechBubble.transform.localPosition = position;
			speechBubble.Initialize(SpeechBubbleType.Auto, SPEAKER_NAME, text, target);

			speechBubble.PlayAppearance(true, () =>
			{
				PopupScaleAnimation();
			});
		}
		void PopupScaleAnimation()
		{
			// Scale restarts from zero on x and y, so the OutBack ease grows the frame from
			// nothing, overshoots, and settles at full size over 0.2 seconds.
			frame.transform.localScale = new Vector3(0, 0, 1);
			frame.transform.DOScale(1.0f, 0.2f)
					.SetEase(Ease.OutBack)
					.OnComplete(() => 
					{
						bgTrigger.SetTriggerActive(true);
					});
		}
    }
}
