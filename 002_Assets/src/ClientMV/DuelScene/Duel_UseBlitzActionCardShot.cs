/*
 * Presents a Blitz action card being used. An opponent's card is first discarded from their hand;
 * then, after ExileAfterRemoveDelay, the card plays the exile animation using the four phase
 * durations from the common presentation data. Only in the opponent's case is the hand rearranged
 * afterwards.
 */
using System.Collections.Generic;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    class UseBlitzActionCardShot : PresentationShotBase
    {
        public UseBlitzActionCardShot(Duel duel, PlayerNo playerNo, CardDesc cardDesc)
        {
            //相手プレイヤーだった場合は、相手プレイヤーの手札を演出で捨てます
            if (duel.MyPlayerNo != playerNo)
            {
                messages.Add(duration, new DiscardOpponentCardMessage() { CardsToDiscard = new List<CardDesc>() { cardDesc } });
            }
            float cardAppearDuration = PresentationDataRepository.Data.Common.ExileCardAppearDuration;
            float cardHoldDuration = PresentationDataRepository.Data.Common.ExileCardHoldDuration;
            float cardCrackDuration = PresentationDataRepository.Data.Common.ExileCardCrackDuration;
            float cardFadeOutDuration = PresentationDataRepository.Data.Common.ExileCardFadeOutDuration;

            // This delay is added for both players, including when no discard was queued.
            duration += PresentationDataRepository.Data.Common.ExileAfterRemoveDelay;

            messages.Add(duration, new ExlieAfterKnockOutMessage()
            {
                CardDesc = cardDesc,
                CardAppearDuration = cardAppearDuration,
                CardHoldDuration = cardHoldDuration,
                CardCrackDuration = cardCrackDuration,
                CardFadeOutDuration = cardFadeOutDuration
            });

            // The fade-out phase is not added, so the hand rearrangement and any following shot
            // start while the card is still fading out.
            duration += cardAppearDuration + cardHoldDuration + cardCrackDuration;

            if (duel.MyPlayerNo != playerNo)
            {
                //相手プレイヤーの手札を整理する
                messages.Add(duration, new OpponentPlayerHandModule.RearrangeHandMessage());
            }
        }
    }
}
