/*
 * Lists changed cards as compact card views cloned from a scene sample, shows level 0 cards in
 * gray, and lets a click on any view request that card's change log popup. Initilaize creates the
 * views, while Update only refills or hides views that already exist.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.UI
{
	public class ChangedCardListUI : MVUIPartBehaviour
	{
		[Melvezo.SceneObject("./CardListGroup")]
		private Transform cardListGroup;
		[Melvezo.SceneObject("./CARD_Compact_RT")]
		private CardView cardSample;
		public ChangedCardListUI()
		{
		}
		[Handler]
		private void Handler(ChangedCardListUI.Initilaize msg)
		{
            // Each entry gets its own clone, so a second Initilaize adds another set of views next
            // to the first.
            foreach (CardInfo cardInfo in msg.ChangedCardList)
            {
                CardView cardView = Instantiate<CardView>(cardSample, cardListGroup);
                cardView.SetActive(true);
                ShowDetailCardPointerHandler detailPointerHandler = cardView.GetComponent<ShowDetailCardPointerHandler>();
                // Combine keeps any click handler already on the component and adds this one to
                // it.
                detailPointerHandler.OnClick = (Action<CardView>)Delegate.Combine(detailPointerHandler.OnClick, new Action<CardView>(this.OnShowCardChangedLogPopup));
                CardData cardData = DB.CardDataRepository.GetCardData(cardInfo.CardName);
                // The shown level is at least 1, so an unowned card with level 0 displays as level
                // 1 while grayscale still reads the raw 0.
                int level = Mathf.Max(cardInfo.Level, 1);
                CardView shownCardView = cardView.GetComponent<CardView>();
                shownCardView.Set(cardData, level, 0);
                shownCardView.IsGrayscale = (cardInfo.Level == 0);
            }
        }

		[Handler]
        private void Handler(ChangedCardListUI.Update msg)
        {
            // Inactive views are included, so views hidden by an earlier Update can be reused.
            // List entries beyond the number of views are not shown, and grayscale is left as it
            // was.
            List<CardView> list = new List<CardView>(this.cardListGroup.GetComponentsInChildren<CardView>(true));
            for (int i = 0; i < list.Count; i++)
            {
                if (i < msg.ChangedCardList.Count)
                {
                    CardInfo cardInfo = msg.ChangedCardList[i];
                    CardData cardData = DB.CardDataRepository.GetCardData(cardInfo.CardName);
                    int level = Mathf.Max(cardInfo.Level, 1);
                    list[i].SetActive(true);
                    list[i].Set(cardData, level, 0);
                }
                else
                {
                    list[i].SetActive(false);
                }
            }
        }
        private void OnShowCardChangedLogPopup(CardView cardView)
        {
            // The card name is read back from the clicked view itself, not from the list message.
            CardInfo cardInfo = cardView.GetCardInfo();
            new ChangedCardListUI.Call_CardChangedLogPopup
            {
                CardName = cardInfo.CardName
            }.Dispatch(null);
            SoundModule.PlayUISound(UISound.Click, base.gameObject);
        }

        public class Initilaize : MessageBase
		{
			public List<CardInfo> ChangedCardList;
		}
		public class Update : MessageBase
		{
			public List<CardInfo> ChangedCardList;
		}
		public class Call_CardChangedLogPopup : MessageBase
		{
			public string CardName;
		}
	}
}
