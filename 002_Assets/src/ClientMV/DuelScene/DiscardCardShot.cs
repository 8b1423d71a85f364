/*
 * Plays discarding from either hand. My discards take a fixed duration from the timing constants.
 * The opponent's take a per-card duration times the number of cards, so three cards take three
 * times as long and an empty list adds no time.
 */
using System.Collections.Generic;

using EvtaRel;

using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV.DuelScene {
  public class DiscardMyCardShot : PresentationShotBase
  {
    public DiscardMyCardShot (List<CardDesc> cardsToDiscard)
    {
      messages.Add(duration, new DiscardMyCardsMessage ()
      {
          CardsToDiscard = cardsToDiscard
      });
      
      duration += PresentationTimingConstants.DiscardHandCardDuration;
    }
  }

  public class DiscardOpponentCardShot : PresentationShotBase
  {
    public DiscardOpponentCardShot (List<CardDesc> cardToDiscards)
    {
      var msg = new DiscardOpponentCardMessage();
      msg.CardsToDiscard = cardToDiscards;
      msg.MoveToLibrary  = true;

      this.messages.Add(this.duration, msg);

      this.duration += Data.DB.PresentationDataRepository.Data.PlayerHand.AddOpponentHandCardDuration *
        cardToDiscards.Count;
    }
  }
}
