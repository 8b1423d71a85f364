/*
 * Opens a notice that lists the cards changed in a renewal, with the period in the title and cards
 * the player does not own shown in gray. Confirming dispatches GoDecomposeScene, which
 * CardRenewalModule checks against the period before it switches to the decompose state.
 */
using Melvezo;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using IxmeZa;
using EvtaRel;
using EvtaRel.Data;
using ClientMV.Protocol;
using Sirenix.Utilities;
using DrasaBex;

namespace ClientMV.UI
{
	public class DecomposeNoticePopup : BasePopup
	{
		[Melvezo.Injection]
		private CardModule cardModule;
		[Melvezo.SceneObject("./Background")]
		private BackgroundTrigger bgTrigger;
		[Melvezo.SceneObject("./Text_Title")]
		private Text titleText;
		[Melvezo.SceneObject("./ConfirmButton")]
		private Button confirmButton;
		[Melvezo.SceneObject("./ScrollRect/Content")]
		private Transform content;
		protected override void Awake()
		{
			base.Awake();
			this.bgTrigger.AddListener(delegate()
			{
				this.Close();
				SoundModule.PlayUISound(UISound.Cancel, this.bgTrigger);
			});
			this.confirmButton.onClick.AddListener(delegate()
			{
				this.QuickClose();
				SoundModule.PlayUISound(UISound.Click, this.confirmButton);
				new DecomposeNoticePopup.GoDecomposeScene().Dispatch(null);
			});
		}

		public void Initialize(Timestamp endTime, List<CardInfo> cardInfoList)
		{
			// Both times are converted from UTC to the device's local zone before month and day
			// are read.
			DateTime displayStartTime = TimeZone.CurrentTimeZone.ToLocalTime(DB.CardRenewalDataRepository.DisplayStartTime.ToDateTime(Timezone.UTC));
			DateTime localEndTime = TimeZone.CurrentTimeZone.ToLocalTime(endTime.ToDateTime(Timezone.UTC));
			int startMonth = displayStartTime.Month;
			int startDay = displayStartTime.Day;
			// The title shows the last day before endTime, so a display start of 1 March and an
			// end of 15 March at local midnight read "3/1 ~ 3/14".
			DateTime lastDay = localEndTime.AddDays(-1.0);
			int lastMonth = lastDay.Month;
			int lastDayOfMonth = lastDay.Day;
			string periodText = string.Concat(new object[]
			{
				startMonth,
				"/",
				startDay,
				" ~ ",
				lastMonth,
				"/",
				lastDayOfMonth
			});
			this.titleText.GetComponent<TextTranslator>().SetStringFormatArgs(new object[]
			{
				periodText
			});
			this.titleText.GetComponent<TextTranslator>().ApplyTranslate(null);
			// Ownership is kept as a set of raw card names from the card module, so each card
			// below needs only one hash lookup.
			HashSet<string> hasCardSet = (from x in this.cardModule.GetAllCards()
			select x.cardName.RawValue).ToHashSet<string>();
			foreach (CardInfo cardInfo in cardInfoList)
			{
				CardView cardView = UnityEngine.Object.Instantiate<CardView>(BundleResources.Load<CardView>(UIPrefabPath.CARD_Compact_RT), this.content);
				CardData cardData = DB.CardDataRepository.GetCardData(cardInfo.CardName);
				// The shown level is at least 1, and gray depends only on ownership, not on level.
				int level = Mathf.Max(cardInfo.Level, 1);
				cardView.Set(cardData, level, 0);
				cardView.IsGrayscale = !hasCardSet.Contains(cardInfo.CardName);
			}
			this.Open();
		}

		/// <summary>
		/// The message is empty; dispatching it is the whole request.
		/// </summary>
		public class GoDecomposeScene : MessageBase
		{

		}
	}
}
