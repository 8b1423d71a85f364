/*
 * Popup announcing an earned title. Initialize looks up the title data, fills in its translated
 * name and description, stores the close callback and opens the popup. Tapping the background or
 * the confirm button closes it.
 */
using System;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Localization;
using ClientMV.Sound;

namespace ClientMV.UI.Modal
{
	/// <summary>
	/// 칭호 획득 안내 팝업 (보상으로 받은 칭호 이름과 설명)
	/// </summary>
	public class AcquireUserTitleInfo : BasePopup
	{
		[SceneObject("./Background")]
		BackgroundTrigger bgTrigger;

		[SceneObject("./Frame/Text_TitleName")]
		Text titleNameText;

		[SceneObject("./Frame/Text_TitleDesc")]
		Text titleDescText;

		[SceneObject("./Frame/Button_Confirm")]
		Button confirmButton;

		protected override void Awake()
		{
			base.Awake();

			bgTrigger.AddListener(Close);
			confirmButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Confirm, confirmButton.gameObject);
				Close();
			});
		}

		public void Initialize(string titleName, Action onClose)
		{
			var titleData = Data.DB.TitleDataRepository.Find(titleName);
			// An unknown title leaves both texts as they were, but the popup still opens.
			if (titleData != null)
			{
				FontManager.CheckDefaultFont(titleNameText).text = Data.DB.LocalizationDataRepository.TranslateText(titleData.DisplayNameKey);
				FontManager.CheckDefaultFont(titleDescText).text = Data.DB.LocalizationDataRepository.TranslateText(titleData.DisplayDescKey);
			}

			// The callback is stored on the popup before it opens.
			OnClose = onClose;
			Open();
		}
	}
}
