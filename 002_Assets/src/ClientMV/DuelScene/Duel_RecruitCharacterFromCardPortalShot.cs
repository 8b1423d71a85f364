/*
 * Builds the timed presentation for recruiting characters out of both card portals in Blitz mode.
 * Both portals are cleared first. The three slot pairs are then recruited 0.2 seconds apart, with
 * each pair's player-one and player-two characters appearing at the same moment. Spell cards
 * picked from the portals are added to the hands in parallel with the recruits, starting from the
 * same moment. The local lambdas move and reset the shared duration field, so they have to run in
 * the order the constructor calls them.
 */
using System;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// ブリッツのカードポータルからキャラクターをリクルートする
    /// </summary>
    public class RecruitCharacterFromCardPortalShot : PresentationShotBase
    {
        public RecruitCharacterFromCardPortalShot(Duel duel, List<SelectedCardInfo> player1SlotEnumCardPair, List<SelectedCardInfo> player2SlotEnumCardPair)
        {
            // リクルート処理
            Action<SlotEnum, CardDesc> recruitCharacter = (slotEnum, card) =>
            {
                // Queues all of one character's messages at the current duration and does not
                // advance it. Base HP and attack come from the duel type, card data and
                // enhancement table, and the same HP value goes into both the recruit message and
                // the set-HP message.
                var logMessage = BattleLogFactory.Recruit(card.Name, 0);
                messages.Add(duration, new ShowBattleLog(logMessage));

                var cardData = CardDataRepository.GetCardData(card.Name);
                var baseHp = EvtaRel.Duel.Character.CalculateBaseHp(duel.DuelType, card, cardData, duel.CardEnhanceTable.EnhanceTable);
                var baseAttack = EvtaRel.Duel.Character.CalculateBaseAttack(duel.DuelType, card, cardData, duel.CardEnhanceTable.EnhanceTable);

                messages.Add(duration, new RecruitCharacterBlitzMessage()
                {
                    SlotEnum = slotEnum,
                    CardToRecruit = card,
                    Hp = baseHp,
                    PresentationData = CardDataRepository.GetCardPresentationData(card.Name).Common.Appear,
                });
                messages.Add(duration, new SetCharacterAttackMessage()
                {
                    CardID = card.CardId,
                    Attack = baseAttack,
                });
                messages.Add(duration, new SetCharacterHpMessage()
                {
                    CardID = card.CardId,
                    Hp = baseHp,
                });
            };

            // Counts the slot pairs in which at least one side recruited; at the end, each such
            // pair lengthens the shot by 0.2 seconds.
            int recruitCount = 0;

            Action<Duel, SlotEnum, SlotEnum> showSingleRecruit = (_duel, player1SlotEnum, player2SlotEnum) =>
            {
                var tempDuration = duration;

                bool isRecruited = false;

                CardDesc card = null;
                // Only the first entry with a matching slot is used. An entry with no slot, or one
                // whose card FindCardDesc does not return, recruits nothing on this side.
                foreach (var pair in player1SlotEnumCardPair)
                {
                    if (pair.SlotEnum.HasValue && pair.SlotEnum.Value == player1SlotEnum)
                    {
                        card = _duel.FindCardDesc(pair.CardId);
                        break;
                    }
                }

                if (card != null)
                {
                    recruitCharacter(player1SlotEnum, card);
                    isRecruited = true;
                }

                card = null;
                foreach (var pair in player2SlotEnumCardPair)
                {
                    if (pair.SlotEnum.HasValue && pair.SlotEnum.Value == player2SlotEnum)
                    {
                        card = _duel.FindCardDesc(pair.CardId);
                        break;
                    }
                }

                if (card != null)
                {
                    //同時にやるため、時間を元に戻してからリクルート
                    duration = tempDuration;
                    recruitCharacter(player2SlotEnum, card);
                    isRecruited = true;
                }

                if(isRecruited)
                {
                    recruitCount++;
                }

                // Each call moves time on by 0.2 seconds whether or not anything was recruited, so
                // the three calls below always span 0.6 seconds.
                duration += 0.2f;
            };
            Action<Duel, List<SelectedCardInfo>> showPlayer1Recruit = (_duel, selectedCardInfo) =>
            {
                foreach (var pair in selectedCardInfo)
                {
                    //呪文カードがポータルに入っていたらプレイヤーの手札に加える
                    if (!pair.IsCharacterCard && pair.IsSelected)
                    {
                        var card = _duel.FindCardDesc(pair.CardId);
                        // Only selected non-character cards are handled here; each is added to the
                        // local hand with animation and pushes the next one back by
                        // AddMyHandCardDuration.
                        messages.Add(duration, new AddMyHandCardMessage() { CardToAdd = card, Level = card.Level, ShowAnimation = true });
                        duration += PresentationDataRepository.Data.PlayerHand.AddMyHandCardDuration;
                    }
                }
            };
            Action<Duel, List<SelectedCardInfo>> showPlayer2Recruit = (_duel, selectedCardInfo) =>
            {
                foreach (var pair in selectedCardInfo)
                {
                    //呪文カードがポータルに入っていたらプレイヤーの手札に加える
                    if (!pair.IsCharacterCard && pair.IsSelected)
                    {
                        var card = _duel.FindCardDesc(pair.CardId);
                        // Each opponent card is shown as a draw and pushes the next one back by
                        // the opponent hand delay plus its duration.
                        messages.Add(duration, new DrawOpponentCardMessage() { Cards = new List<CardDesc>() { card }, LibraryCount = 4, IsReplaced = false });
                        duration += PresentationTimingConstants.AddOpponentHandCardDelay + PresentationTimingConstants.AddOpponentHandCardDuration;
                    }
                }
            };

            // Both portals are cleared at the same time, and each is told the number of entries in
            // its own list.
            messages.Add(duration, new RemoveCharacterFromCardPortalMessage()
            {
                Player = PlayerNo.Player1,
                CharacterCount = player1SlotEnumCardPair.Count
            });
            messages.Add(duration, new RemoveCharacterFromCardPortalMessage()
            {
                Player = PlayerNo.Player2,
                CharacterCount = player2SlotEnumCardPair.Count
            });

            float showPlayer1RecruitStartDuration = duration;

            // Player-one slots 4, 5 and 6 are paired with player-two slots 1, 2 and 3, in that
            // order.
            showSingleRecruit(duel, SlotEnum.Slot4, SlotEnum.Slot1);
            showSingleRecruit(duel, SlotEnum.Slot5, SlotEnum.Slot2);
            showSingleRecruit(duel, SlotEnum.Slot6, SlotEnum.Slot3);

            duration += PresentationDataRepository.Data.BlitzModeData.RecruitPortalWaitDuration - PresentationDataRepository.Data.PlayerHand.OtherCardsMoveDuration;

            // From here on the lists are ordered local player first, so the hand additions land on
            // the correct side whichever seat this client has.
            var player1List = duel.MyPlayerNo == PlayerNo.Player1 ? player1SlotEnumCardPair : player2SlotEnumCardPair;
            var player2List = duel.MyPlayerNo == PlayerNo.Player1 ? player2SlotEnumCardPair : player1SlotEnumCardPair;

            // Both hand sequences restart from the time the recruits began, so recruits and hand
            // additions play together.
            duration = showPlayer1RecruitStartDuration;
            showPlayer1Recruit(duel, player1List);
            duration = showPlayer1RecruitStartDuration;
            showPlayer2Recruit(duel, player2List);
            // The shot ends after the opponent's hand sequence plus the hand move time and 0.2
            // seconds per recruited pair. For example, one opponent spell card and two recruited
            // pairs give start + AddOpponentHandCardDelay + AddOpponentHandCardDuration +
            // OtherCardsMoveDuration + 0.4.
            duration += PresentationDataRepository.Data.PlayerHand.OtherCardsMoveDuration + recruitCount * 0.2f;
        }
    }
}
