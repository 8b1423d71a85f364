/*
 * Fills one player's card portal by turning the cards, in list order, into name-and-level CardInfo
 * entries and sending them in a single SetCardPortalMessage at the current time, with no added
 * duration.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
    class SetCardPortalShot : PresentationShotBase
    {
        public SetCardPortalShot(PlayerNo playerNo, List<CardDesc> cardList)
        {
            List<CardInfo> cardInfoList = new List<CardInfo>();
            foreach(var card in cardList)
            {
                cardInfoList.Add(new CardInfo(card.Name, card.Level));
            }

            messages.Add(duration, new SetCardPortalMessage()
            {
                Player = playerNo,
                Deck = cardInfoList,
            });
        }
    }
}
