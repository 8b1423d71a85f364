/*
 * Rebuilds one player's card portal from a card list. Each card becomes a name-and-level CardInfo,
 * then the show, reset and hide messages are queued in that order at the same time, and the
 * duration is not advanced.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
    class ResetCardPortalShot : PresentationShotBase
    {
        public ResetCardPortalShot(PlayerNo playerNo, List<CardDesc> cardList)
        {
            List<CardInfo> cardInfoList = new List<CardInfo>();
            foreach (var card in cardList)
            {
                cardInfoList.Add(new CardInfo(card.Name, card.Level));
            }
            messages.Add(duration, new ShowBlitzPortalMessage() { Player = playerNo });
            messages.Add(duration, new ResetCardPortalMessage()
            {
                Player = playerNo,
                Deck = cardInfoList,
            });
            messages.Add(duration, new HideBlitzPortalMessage() { Player = playerNo });
        }
    }
}
