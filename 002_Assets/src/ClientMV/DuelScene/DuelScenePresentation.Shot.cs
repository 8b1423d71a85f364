/*
 * Builds presentation shots for the duel scene. Each constructor queues messages keyed by the
 * shot's running duration, then pushes that duration forward, so the next message in the same shot
 * starts after the previous animation ends. ActionRecordShot instead dispatches a history record
 * while it is being built and schedules nothing. AddPresentationDurationShot adds only time and
 * acts as a pause.
 */
using System.Collections.Generic;

using EvtaRel.Duel;

using ClientMV.Presentation;

using EvtaRel;

using UnityEngine;

using UnityEngine.UI;

using DG.Tweening;

using ClientMV.Data;

using Sirenix.OdinInspector;


using Melvezo;




namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class ActionRecordShot : PresentationShotBase
    {
        /// <summary>
        /// Dispatches immediately when the shot is constructed rather than when it plays, and
        /// leaves messages and duration untouched.
        /// </summary>
        public ActionRecordShot(PlayerNo playerNo, List<string> key, int value)
        {
            var message = new HistoryModule.RecordAction();
            message.PlayerNo = playerNo;
            message.Key = key;
            message.Value = value;
            message.Dispatch(null);
        }
    }
    public class AddCardToLibraryFromUsedZoneShot : PresentationShotBase
    {
        public AddCardToLibraryFromUsedZoneShot(EvtaRel.Duel.Duel duel, PlayerNo playerNo, List<int> cardIds)
        {
            Deck deck = duel.GetPlayer(playerNo).GetDeck();
            // Each card is keyed at the current duration, then four timings are added: move to
            // centre, wait, the add itself and the move into the library. Two cards therefore
            // start one full sum of those four apart.
            foreach (var cardId in cardIds)
            {
                messages.Add(duration, new AddCardToLibraryFromUsedZoneMessage { CardToShow = deck.FindCardById(cardId) });
                duration += PresentationDataRepository.Data.PlayerHand.CenterPositionDuration;
                duration += PresentationDataRepository.Data.Common.ShowCenterCardWaitDuration;
                duration += PresentationTimingConstants.AddCardToLibraryFromUsedZoneDuration;
                duration += PresentationDataRepository.Data.PlayerHand.ToLibraryMoveDuration;
            }
        }
    }
    public class AddMyHandCardShot : PresentationShotBase
    {
        public AddMyHandCardShot(CardDesc card, bool showAnimation)
        {
            PresentationMessageBase message = new AddMyHandCardMessage { CardToAdd = card, Level = card.Level, ShowAnimation = showAnimation };
            messages.Add(duration, message);
            duration += PresentationDataRepository.Data.PlayerHand.AddMyHandCardDuration;
        }
        public AddMyHandCardShot(List<CardDesc> cards) : this(cards, true)
        {
        }

        public AddMyHandCardShot(List<CardDesc> cards, bool showAnimation)
        {
            foreach (var card in cards)
            {
                PresentationMessageBase message = new AddMyHandCardMessage { CardToAdd = card, Level = card.Level, ShowAnimation = showAnimation };
                messages.Add(duration, message);
                // When showAnimation is false, duration never grows, so every card shares one key
                // at the shot's start.
                if (showAnimation)
                {
                    duration += PresentationDataRepository.Data.PlayerHand.AddMyHandCardDuration;
                }
            }
        }
    }
    public class AddEnemyHandCardShot : PresentationShotBase
    {
        public AddEnemyHandCardShot(int count) : this(count, true)
        {
        }

        public AddEnemyHandCardShot(int count, bool showAnimation)
        {
            messages.Add(duration, new AddOpponentHandCardMessage { Count = count });
            if (showAnimation)
            {
                // One full add duration plus one gap per extra card. With count 3 the time is 2
                // gaps plus one duration; with count 1 it is just the duration.
                duration += PresentationDataRepository.Data.PlayerHand.AddOpponentHandCardGap * (count - 1) + PresentationDataRepository.Data.PlayerHand.AddOpponentHandCardDuration;
            }
        }
    }
    class AddPresentationDurationShot : PresentationShotBase
    {
        public AddPresentationDurationShot(float duration_)
        {
            duration += duration_;
        }
    }
}
