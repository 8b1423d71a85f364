/*
 * Renders one mailbox row from a MailBoxScrollData: the title, the description, the time left
 * before expiry and either a reward or a plain confirm button. Awake reads the button labels'
 * localization keys before SetData can overwrite them, so a rewarded mail can restore labels that
 * an earlier mail without rewards changed to Confirm. A click sends the bound mail back as a
 * RequestMailReward message and plays the click sound.
 */
using ClientMV.Localization;
using ClientMV.Sound;
using Melvezo;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	using static ClientMV.Data.DB;
	public class MailBoxScrollItem : ScrollItem
	{
		[SceneObject("./TitleText")]
		private Text        titleText;
		[SceneObject("./DescriptionText")]
		private Text        descriptionText;
		[SceneObject("./RemainTimeText")]
		private Text        remainTimeText;
		[SceneObject("./RewardButton")]
		private Button      rewardButton;
		[SceneObject("./RewardIcon")]
		private RewardIcon  rewardIcon;
		[SceneObject("./ValueText")]
		private Text        countText;

		/// <summary>
		/// Set by SetData. A click sends whichever mail was bound most recently.
		/// </summary>
		private MailUIData  mailUIData;
		/// <summary>
		/// Captured once in Awake from the RewardText and RewardTextDisable translators. The value
		/// is null when that child is missing, and the label is then left as it is.
		/// </summary>
		private string      rewardTextKey;
		private string      rewardDisableTextKey;

		protected override void Awake()
		{
			base.Awake();

			rewardButton.onClick.AddListener(OnClickRewardButton);

			var rewardText        = rewardButton.gameObject.FindChildByName<TextTranslator>("RewardText");
			var rewardDisableText = rewardButton.gameObject.FindChildByName<TextTranslator>("RewardTextDisable");
			rewardTextKey        = rewardText != null ? rewardText.Key : null;
			rewardDisableTextKey = rewardDisableText != null ? rewardDisableText.Key : null;
		}

		public override void SetData(IScrollItemData scrollData)
		{
			// Callers must pass MailBoxScrollData, because any other type becomes null here.
			var mailData = scrollData as MailBoxScrollData;
			mailUIData = mailData.MailUIData;

			titleText.CheckDefaultFont().text       = mailUIData.Title;
			descriptionText.CheckDefaultFont().text = mailUIData.Description;

			// The expiry is measured against the current UTC time, and only the largest positive
			// unit is shown. For example, 2 days 5 hours shows the days text with 2. Zero days and
			// 3 hours shows the hours text with 3. Zero hours, 12 minutes and 30 seconds shows the
			// minutes and seconds texts joined with a colon.
			var remainTime = mailUIData.ExpireTime - DrasaBex.Timestamp.FromDateTime(DateTime.UtcNow, DrasaBex.Timezone.UTC);

			if (remainTime.Days > 0)
			{
				var remainTimeText = string.Format(LocalizationDataRepository.TranslateText("Text/Time/Days"), remainTime.Days);
				this.remainTimeText.CheckDefaultFont().text = remainTimeText;
			}
			else if (remainTime.Hours > 0)
			{
				var remainTimeText = string.Format(LocalizationDataRepository.TranslateText("Text/Time/Hours"), remainTime.Hours);
				this.remainTimeText.CheckDefaultFont().text = remainTimeText;
			}
			else if (remainTime.Minutes > 0)
			{
				var remainMinuteText = string.Format(LocalizationDataRepository.TranslateText("Text/Time/Miniutes"), remainTime.Minutes);
				var remainSecondText = string.Format(LocalizationDataRepository.TranslateText("Text/Time/Seconds"), remainTime.Seconds);
				this.remainTimeText.CheckDefaultFont().text = string.Format("{0:00}:{1:00}", remainMinuteText, remainSecondText);
			}

			// A mail with no reward entries becomes a confirm-only row. Both button states read
			// Confirm, the icon and count are hidden, and the early return skips the reward setup.
			var haveRewardData = mailUIData.RewardData.Any();
			if (haveRewardData == false)
			{
				var confirmButton        = rewardButton.gameObject.FindChildByName<Text>("RewardText");
				var confirmDisableButton = rewardButton.gameObject.FindChildByName<Text>("RewardTextDisable");
				confirmButton.SetTextTranslator("Text/Button/Confirm");
				confirmDisableButton.SetTextTranslator("Text/Button/Confirm");

				rewardIcon.SetActive(false);
				countText.SetActive(false);
				return;
			}

			// Restores the keys captured in Awake, which undoes Confirm labels set when this item
			// last showed a mail without rewards.
			rewardIcon.SetActive(true);
			countText.SetActive(true);
			if (rewardTextKey != null)
				rewardButton.gameObject.FindChildByName<Text>("RewardText").SetTextTranslator(rewardTextKey);
			if (rewardDisableTextKey != null)
				rewardButton.gameObject.FindChildByName<Text>("RewardTextDisable").SetTextTranslator(rewardDisableTextKey);
			// Only the first product is displayed, with its count, even when the mail holds
			// several rewards.
			rewardIcon.SetData(mailUIData.FirstProductType, mailUIData.FirstProductName);
			countText.CheckDefaultFont().text = mailUIData.FirstProductCount.ToString();
		}

		private void OnClickRewardButton()
		{
			// The whole MailUIData is sent, and MailBoxUIController's handler uses its ID for
			// delivery and removal.
			var requestMailRewardCall = new MailBoxUIMessage.RequestMailReward();
			requestMailRewardCall.MailUIData = mailUIData;
			requestMailRewardCall.Dispatch();

			SoundModule.PlayUISound(ClientMV.Sound.UISound.Click, rewardButton.gameObject);
		}
	}
}
