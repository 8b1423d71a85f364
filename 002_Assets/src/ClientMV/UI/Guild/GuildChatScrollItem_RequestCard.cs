/*
 * List entry for a guild card request. SetData stores the request, chooses the own-request or
 * other-member layout with its gauge width, and restarts a timer coroutine that updates the
 * remaining time each second. When the request expires, the coroutine disables the support button
 * and dispatches a message that removes the entry by its chat index. For other members, the
 * support button dispatches Show_SupportCard to open the popup with the stored card row, user id
 * and chat index.
 */
using System;
using System.Collections;
using Melvezo;
using DrasaBex;
using UnityEngine;
using UnityEngine.UI;

using ClientMV.Protocol;
using EvtaRel.Data;
using ClientMV.Sound;
using ClientMV.Localization;

namespace ClientMV.UI.Guild
{
	using static ClientMV.Data.DB;
	public class GuildChatScrollItem_RequestCard : ScrollItem, IHeight
	{
		[SceneObject("./")]
		private StatusSelector selector;

		[SceneObject("./CARD_Compact_RT")]
		private CardView cardView;

		[SceneObject("./Text_RequestName")]
		private Text playerNameText;

		[SceneObject("./Text_RemainTime")]
		private Text remainTimeText;

		[SceneObject("./RequestCardGauge")]
		private MVProgressBar progressBar;

		[SceneObject("./RequestCardGauge")]
		private RectTransform progressBarRectTf;

		[SceneObject("./RequestCardGauge/Text")]
		private Text progressText;

		[SceneObject("./SupportCardButton")]
		private Button supportCardButton;

		[SceneObject("./SupportCardButton/RewardText")]
		private Text buttonText;

        [SceneObject("./SupportCardButton/RewardTextDisable")]
        private Text buttonDisableText;

        [SerializeField]
		private float gaugeWith = 280f;

		[SerializeField]
		private float myGaugeWith = 475f;

		[SerializeField]
		private Color nameColor;

		public float Height
		{
			get
			{
				return (transform as RectTransform).rect.height;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			// The click handler reads this.data at click time, so it targets whatever request was
			// last bound to this entry.
			supportCardButton.onClick.AddListener(delegate
			{
                CardRequestAndSupportPopup.Show_SupportCard msg = new CardRequestAndSupportPopup.Show_SupportCard();
                msg.CardRow = this.data.CardRow;
				msg.UserId = this.data.UserId;
                msg.ChatIndex = this.data.ChatIndex;
                msg.Dispatch();
            });

			// One chore per entry, reset and rerun on each SetData and cancelled on destroy.
			this.remainTimeChore = Chore.Create(RemainTimeChore);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			this.remainTimeChore.Cancel();
		}

		private Chore remainTimeChore;

		private ChatData_RequestCard data;

        public override void SetData(IScrollItemData scrollData)
        {
			this.data = scrollData as ChatData_RequestCard;

			if (this.data.IsMyReqeust == true)
            {
				selector.Set("Me");

				// Own requests widen the gauge to 475 and hide the support button; MaxWidth and
				// the rect width are set together so fill and frame match.
				progressBar.MaxWidth = myGaugeWith;
				progressBarRectTf.sizeDelta = progressBarRectTf.sizeDelta.OverrideX(myGaugeWith);

				supportCardButton.SetActive(false);
				playerNameText.SetTextTranslator("Text/Guild/Chat/CardRequest/Me");
			}
			else
            {
                selector.Set("OtherGuildMember");

                progressBar.MaxWidth = gaugeWith;
                progressBarRectTf.sizeDelta = progressBarRectTf.sizeDelta.OverrideX(gaugeWith);

                supportCardButton.SetActive(true);
				// The sender's name is wrapped in a rich-text color tag built from nameColor as
				// RGBA hex before it goes into the translated line.
				string name = string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGBA(this.nameColor), this.data.UserName);
				playerNameText.SetTextTranslator("Text/Guild/Chat/CardRequest/Other", name);
			}

			// Reset before Execute so the timer starts over for the new data.
			this.remainTimeChore.Reset();
			this.remainTimeChore.Execute();

			var cardData = CardDataRepository.GetCardData(this.data.CardName);

			cardView.Set(cardData, 1);

			// E.g. 3 of 10 supported gives a fill of 0.3 and the text 3/10.
			progressBar.Value = (float)this.data.Count / (float)this.data.MaxCount;
			progressText.CheckDefaultFont().text = string.Format($"{this.data.Count}/{this.data.MaxCount}");

			// Without the viewer's own card row the button stays off and shows 0.
			if (this.data.CardRow != null)
			{
				TimeSpan restTime = this.data.Expire.ToDateTime(Timezone.UTC) - DateTime.UtcNow;

				// Support needs at least one spare copy, an unfilled gauge, time left and the
				// Dominateable flag; e.g. a 10/10 gauge gives Value 1 and turns the button off.
				supportCardButton.interactable = this.data.CardRow.extra > 0 && progressBar.Value != 1f && restTime.Ticks > 0 && this.data.Dominateable;
				buttonText.SetTextTranslator("Text/Guild/Chat/Support", this.data.CardRow.extra);
                buttonDisableText.SetTextTranslator("Text/Guild/Chat/Support", this.data.CardRow.extra);
            }
			else
			{
                supportCardButton.interactable = false;
                buttonText.SetTextTranslator("Text/Guild/Chat/Support", 0);
                buttonDisableText.SetTextTranslator("Text/Guild/Chat/Support", 0);
            }
		}

		/// <summary>
		/// Recomputes the remaining time each second until it reaches zero. Only the largest
		/// non-zero unit drives the text, so 2 days 5 hours shows days only; under a minute no
		/// branch matches and the text keeps its last value.
		/// </summary>
		private IEnumerator RemainTimeChore()
		{
			TimeSpan diffTime = this.data.Expire.ToDateTime(Timezone.UTC) - DateTime.UtcNow;
			while (true)
			{
				diffTime = this.data.Expire.ToDateTime(Timezone.UTC) - DateTime.UtcNow;

				if (diffTime.Ticks <= 0)
				{
					break;
				}

				if (diffTime.Days > 0)
				{
					// 2일 남음
					string days = string.Format(LocalizationDataRepository.TranslateText("Text/Time/Days"), diffTime.Days);
					this.remainTimeText.CheckDefaultFont().text = days; 
				}
				else if (diffTime.Hours > 0)
				{
					// 03시간 45분
					string hour = string.Format(LocalizationDataRepository.TranslateText("Text/Time/HoursAgo"), diffTime.Hours, diffTime.Minutes);
					this.remainTimeText.CheckDefaultFont().text = hour;
				}
				else if (diffTime.Minutes > 0)
				{
					// 01분 27초
					string miniute = string.Format(LocalizationDataRepository.TranslateText("Text/Time/Miniutes"),  diffTime.Minutes);
					string seconds = string.Format(LocalizationDataRepository.TranslateText("Text/Time/Seconds"), diffTime.Seconds);
					this.remainTimeText.CheckDefaultFont().text = $"{miniute:00}:{seconds:00}";
				}

				yield return WaitFor.Seconds(1);
			}

			// Reached only once the request has expired.
			this.supportCardButton.interactable = false;

			GuildMessage.RemoveChatItem removeChatItem = new GuildMessage.RemoveChatItem();
			removeChatItem.ChatIndex = this.data.ChatIndex;
			removeChatItem.Dispatch();
		}
		

		[Sirenix.OdinInspector.Button]
		private void TimeOver()
        {
			if (this.data != null)
            {
				this.remainTimeChore.Cancel();

				GuildMessage.RemoveChatItem removeChatItem = new GuildMessage.RemoveChatItem();
				removeChatItem.ChatIndex = this.data.ChatIndex;
				removeChatItem.Dispatch();
			}
		}
	}
}
