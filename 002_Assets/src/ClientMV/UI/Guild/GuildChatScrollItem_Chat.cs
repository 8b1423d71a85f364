/*
 * List entry for an ordinary chat message: it shows the sender's card icon, name, text and a
 * relative age. It reports its height as the text height plus a fixed margin, so entries grow with
 * the message.
 */
using System;
using Melvezo;
using DrasaBex;
using UnityEngine;
using UnityEngine.UI;

using ClientMV.Localization;
using static ClientMV.Data.DB;

namespace ClientMV.UI.Guild
{
	public class GuildChatScrollItem_Chat : ScrollItem, IHeight
	{
		[SceneObject("./CARD_Compact")]
		private CardView cardView;

		[SceneObject("./CharacterName")]
		private Text characterNameText;

		[SceneObject("./Text_ChatLog")]
		private Text chatText;

		[SceneObject("./Text_Date")]
		private Text dateText;

		[SerializeField]
		private float itemHeight = 40f;

		public float Height
		{
			get
			{
				// E.g. a text rect 60 tall with the default margin of 40 gives 100.
				return (chatText.transform as RectTransform).rect.height + itemHeight;
			}
		}

        public override void SetData(IScrollItemData data)
        {
			ChatData_Chat chat = data as ChatData_Chat;

			// The card view is only updated when the icon name resolves to a card; otherwise it
			// keeps whatever it showed before, which carries over on pooled entries.
			if(chat.CharacterIconName.IsNullOrEmpty() == false)
            {
                EvtaRel.Data.CardData card = CardDataRepository.GetCardData(chat.CharacterIconName);
				if(card != null)
                {
					cardView.Set(card, 1);
                }
			}
			characterNameText.CheckDefaultFont().text = chat.CharacterName;

			dateText.SetActive(true);
			// Age buckets: 30 days or more, at least a day (days and hours), at least an hour
			// (hours and minutes), 10 minutes or more (minutes); under 10 minutes the date is
			// hidden. E.g. 26 hours shows 1 day and 2 hours.
			TimeSpan span = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC) - chat.dateTime;
			if (span.TotalDays >= 30d)
			{
				dateText.SetTextTranslator("Text/Time/LongTimeAgo");
			}
			else if (span.TotalHours >= 24d)
			{
				dateText.SetTextTranslator("Text/Time/DaysAgo", span.Days, span.Hours);
			}
			else if (span.TotalMinutes >= 60d)
			{
				dateText.SetTextTranslator("Text/Time/HoursAgo", span.Hours, span.Minutes);
			}
			else if (span.TotalMinutes >= 10)
			{
				dateText.SetTextTranslator("Text/Time/MiniutesAgo", span.Minutes);
			}
			else
			{
				dateText.SetActive(false);
			}

			chatText.CheckDefaultFont().text = chat.ChatText;
		}
	}
}
