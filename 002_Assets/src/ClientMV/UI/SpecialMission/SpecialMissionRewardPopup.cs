/*
 * A reward popup that starts hidden and opens when a Show message arrives. Its title is set from
 * the chapter's number and difficulty. Tapping the background or the close button closes it,
 * dispatches a Hide message and plays the confirm sound.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.Sound;
using Melvezo;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace ClientMV.UI.SpecialMission
{
	using static ClientMV.Data.DB;
	public class SpecialMissionRewardPopup : BasePopup
	{
		public class Show : MessageBase
		{
			public SpecialMissionChapterData ChapterData;
		}
		public class Hide : MessageBase
		{
		}


		[SceneObject("./Background")] BackgroundTrigger bgTrigger;
		[SceneObject("./TitleText")] Text titleText;
		[SceneObject("./CloseButton")] Button closeButton;

		protected override void Awake()
		{
			base.Awake();
			// The background tap and the close button run the same three steps. Hide is dispatched
			// after Close, so listeners hear of it once the popup has begun closing.
			bgTrigger.AddListener(() => { Close(); new Hide().Dispatch(null); SoundModule.PlayUISound(UISound.Confirm, bgTrigger); });
			closeButton.onClick.AddListener(() => { Close(); new Hide().Dispatch(null); SoundModule.PlayUISound(UISound.Confirm, closeButton); });
			gameObject.SetActive(false);

		}

		[Handler]
		void OnHandler(Show msg)
		{
			Open();
			// Only Normal and Hard set a title, so any other difficulty keeps the text from the
			// last time the popup was shown.
			switch (msg.ChapterData.Difficulty)
			{
				case StageDifficulty.Normal:
					TextTranslatorEx.SetTextTranslator(titleText, "Text/Popup/SpecialMissionRewardPopup/Title", msg.ChapterData.ChapterNumber);
					break;
				case StageDifficulty.Hard:
					// Builds a localization key such as "Text/Difficulty/Hard" from the enum name.
					// It then translates the key so the difficulty name can be put into the title
					// format as its second argument.
					string diffText = string.Format("Text/Difficulty/{0}", (msg.ChapterData.Difficulty).ToString());
					string diffTextPath = LocalizationDataRepository.TranslateText(diffText);
					TextTranslatorEx.SetTextTranslator(titleText, "Text/Popup/SpecialMissionRewardPopup/TitleDifficulty", msg.ChapterData.ChapterNumber, diffTextPath);
					break;
			}



		}
	}
}
