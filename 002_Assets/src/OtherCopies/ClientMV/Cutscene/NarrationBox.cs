/*
 * Narration caption that registers with the game system on wake and starts hidden. Initialize sets
 * the localized text, a box colour, and a resting and off-screen position for the chosen location.
 * PlayAppearance then slides the box in from off-screen. PlayDisappearance slides it back out and
 * destroys it. Each animation holds a cutscene lock until its tween completes. Initialize must run
 * first because both animations read the positions it sets.
 */
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ColorFilter;
using Melvezo;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
	public partial class NarrationBox : MonoBehaviour
	{
		private void Awake()
		{
			Melvezo.GameSystem.RegisterObject(this);
			// The box starts inactive so it stays hidden until PlayAppearance activates it.
			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			// Unregistering is skipped once the game system reports it is no longer initialized.
			if (Melvezo.GameSystem.IsInitialized == true)
				Melvezo.GameSystem.UnregisterObject(this);
		}

		public void Initialize(NarrationLocation location, string narrateText, string color)
		{
			var cur = ClientMV.Data.DB.LocalizationDataRepository.TargetLanguage;
			// The text is fixed for the comics font purpose in the current target language, and
			// then that language's font template is applied.
			FontManager.CheckDefaultFont(text).text = FontManager.Fix(
											narrateText,
											FontPurpose.Comics,cur);
			var template = SpeechBubble.FontSetting.GetTemplate(cur);

			text.SetText(cur, template.FontEnum, template.FontStyle, template.FontSize, template.LineSpacing);

			var rectTransform = GetComponent<RectTransform>();

			// An unknown colour name logs a warning and falls back to yellow, the same as
			// "yellow".
			switch (color)
			{
				case "yellow":
					boxColor.color = Color.yellow;
					break;
				case "white":
					boxColor.color = Color.white;
					break;
				case "red":
					boxColor.color = Color.red;
					break;
				case "grey":
					boxColor.color = Color.grey;
					break;
				default:
					Debug.LogWarning($"NarrationBox - {color}에 해당하는 color가 없습니다.");
					boxColor.color = Color.yellow;
					break;
			}

			sizeAdjuster.MaxSize = new Vector2(480 , 160);
			// Each location sets a resting position and an off-screen start 300 or 400 units to
			// one side. For example, Top rests at (60,400,0) and starts from (-240,400,0). Any
			// other location value leaves the positions and the text anchors unchanged.
			switch (location)
			{
				case NarrationLocation.Top:
					templatePosition = new Vector3(60, 400, 0);					
					offscreenPosition = templatePosition + Vector3.left * 300;					
					rectTransform.SetLocalPositionY(100);
					text.alignment = TextAnchor.UpperCenter;
					textRectTransform.anchorMin = 
						textRectTransform.anchorMax = 
						textRectTransform.pivot = new Vector2(0, 1f);
					break;

				case NarrationLocation.Center:
					templatePosition = new Vector3(0, 20, 0);
					offscreenPosition = templatePosition + Vector3.left * 400;
					rectTransform.SetLocalPositionY(200);
					text.alignment = TextAnchor.UpperCenter;
					textRectTransform.anchorMin =
						textRectTransform.anchorMax =
						textRectTransform.pivot = new Vector2(0.5f, 1f);
					break;

				case NarrationLocation.Bottom:
					templatePosition = new Vector3(-60, -360, 0);
					offscreenPosition = templatePosition + Vector3.right * 300;
					rectTransform.SetLocalPositionY(300);
					text.alignment = TextAnchor.UpperCenter;
					textRectTransform.anchorMin =
						textRectTransform.anchorMax =
						textRectTransform.pivot = new Vector2(1f, 1f);
					break;
			}
		}

		public void PlayAppearance()
		{
			float duration = CutsceneDataRepository.PresentationData.CharacterBoxAppearDuration;
			// The duration shrinks as the cutscene speeds up, so 0.5 seconds at a time scale of 2
			// gives 0.25 seconds.
			duration /= CutsceneController.TimeScale;

			var ease = CutsceneDataRepository.PresentationData.CharacterBoxAppearEase;

			// The lock name must match the one passed to Free in the completion callback, or the
			// lock is never released.
			CutsceneController.Lock("NarrationBox.PlayAppearance");

			transform.localPosition = offscreenPosition;
			gameObject.SetActive(true);

			transform
				.DOLocalMove(templatePosition, duration)
				.SetEase(ease)
				.OnComplete(() => CutsceneController.Free("NarrationBox.PlayAppearance"));
		}

		public void PlayDisappearance()
		{
			float duration = CutsceneDataRepository.PresentationData.CharacterBoxDisappearDuration;
			duration /= CutsceneController.TimeScale;

			CutsceneController.Lock("NarrationBox.PlayDisappearance");

			// The box snaps to its resting position so the slide out always starts from there,
			// whatever an earlier tween left behind.
			transform.localPosition = templatePosition;
			transform.DOLocalMove(offscreenPosition, duration)
				.SetEase(Ease.InQuart)
				.OnComplete(() =>
				{
					CutsceneController.Free("NarrationBox.PlayDisappearance");
					// The box is destroyed after the slide, so each instance serves one narration
					// only.
					Destroy(gameObject);
				});
		}
	}
}
