/*
 * Tracks the card renewal period and the cards it changes. It answers whether a named card is
 * among them, opens the notice popup with that list, and switches to the decompose state only
 * while the period is open. RenewalCards is rebuilt from the repository before each use, so each
 * entry point reads a fresh list.
 */
using System;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI;
using ClientMV.UI.Modal;
using EvtaRel;
using Melvezo;
using DrasaBex;

namespace ClientMV
{
	internal class CardRenewalModule : Module
	{
        [Injection]
        private SELRINOR.Network.ServerDataModule serverData;
        /// <summary>
        /// Null until ChangedCardInfoList first runs, and each rebuild replaces the list object.
        /// </summary>
        public List<CardInfo> RenewalCards { get; private set; }
        [Handler]
        private bool Handler(IsRenewal msg)
		{
			// Outside the period every card answers false, and no message is shown.
			if (!IsValidTime(false))
			{
				return false;
			}
			ChangedCardInfoList();
			return RenewalCards.Exists((CardInfo cardInfo) => cardInfo.CardName == msg.CardName);
		}
		[Handler]
		private void Handler(DecomposeNoticePopup.GoDecomposeScene msg)
		{
			if (!IsValidTime(true))
			{
				return;
			}
			new MVStateModule.SwitchToState(MVStateModule.State.Decompose).Dispatch(null);
		}
		public void OpenDecomposeNoticePopup()
		{
			ChangedCardInfoList();
			new ModalModule.OpenDecomposeNoticePopupCall
			{
				EndTime = DB.CardRenewalDataRepository.EndTime,
				ChangedCardInfoList = RenewalCards
			}.Dispatch(null);
		}
		public bool IsValidTime(bool showMessage)
		{
			Timestamp timestamp = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
			// The test is <=, so the EndTime instant itself still counts as open.
			bool flag = DB.CardRenewalDataRepository.IsOpen && timestamp <= DB.CardRenewalDataRepository.EndTime;
			if (showMessage && !flag)
			{
				new ModalModule.OpenDialogueMessage
				{
					Description = DB.LocalizationDataRepository.TranslateText("Text/Renewal/End/Notice"),
					ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm")
				}.Dispatch(null);
			}
			return flag;
		}
		public void ChangedCardInfoList()
		{
			RenewalCards = new List<CardInfo>();
			foreach (CardName cardName in DB.CardRenewalDataRepository.GetAllBeforeCard())
			{
                CardRow cardRow = serverData.User.Card.ReadByKey(cardName);
				RenewalCards.Add(new CardInfo
				{
					CardName = cardName.RawValue,
					Level = (cardRow == null) ? 0 : cardRow.level
				});
			}
		}
		public class IsRenewal : QueryBase
		{
			public string CardName;
			public IsRenewal(string cardName)
			{
				this.CardName = cardName;
			}
		}
	}
}
