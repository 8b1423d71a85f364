/*
 * Applies the slot machine's picks for both players in one step. Each selected card the duel can
 * find is removed from its player's wheel and hidden. A character pick is recruited into its
 * chosen slot as a new character flagged ExileAfterKnockOut, and the recruit is logged. Any other
 * pick goes to the hand if there is room.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using JsonConstructor = Newtonsoft.Json.JsonConstructorAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

namespace EvtaRel.Duel.Execution
{
    class SelectCardFromSlotMachine : ExecutionBase
    {
        [JsonProperty] public readonly List<SelectedCardInfo> Player1SelectedCardInfos;
        [JsonProperty] public readonly List<SelectedCardInfo> Player2SelectedCardInfos;
        [JsonConstructor]
        public SelectCardFromSlotMachine(List<SelectedCardInfo> player1SelectedCardInfos, List<SelectedCardInfo> player2SelectedCardInfos)
        {
            Player1SelectedCardInfos = player1SelectedCardInfos;
            Player2SelectedCardInfos = player2SelectedCardInfos;
        }

        public override void Execute(Duel duel)
        {
            SlotMachineDuel slotMachineDuel = duel as SlotMachineDuel;

            foreach (PlayerNo playerNo in Duel.GetPlayerNoList())
            {
                // Both lists must be non-null. An empty list leaves that player unchanged.
                List<SelectedCardInfo> selectedCardInfos = playerNo == PlayerNo.Player1 ? Player1SelectedCardInfos : Player2SelectedCardInfos;

                var targetPlayer = duel.GetPlayer(playerNo);
                var cardWheel = slotMachineDuel.GetCardWheel(playerNo); 
                foreach (var info in selectedCardInfos)
                {
                    int cardId = info.CardId;
                    CardDesc cardDesc = duel.FindCardDesc(cardId);
                    // A card ID the duel cannot resolve is skipped entirely, so it stays on the
                    // wheel.
                    if (cardDesc != null)
                    {
                        cardWheel.RemoveCard(cardId);

                        cardDesc.IsVisible = false;

                        if (info.IsCharacterCard)
                        {
                            // Character picks must carry a slot; a null SlotEnum makes Value throw
                            // here.
                            SlotEnum slotEnum = info.SlotEnum.Value;

                            cardDesc.RecruitCount += 1;  //リクルート回数を増加
                            CardData cardData = duel.CardFactory.GetCardData(cardDesc);
                            Character newChar = new Character(duel.DuelType, cardDesc, cardData, duel.CardEnhanceTable.EnhanceTable);
                            newChar.SetFlag(CharacterFlag.ExileAfterKnockOut);
                            Battlefield battlefield = duel.Battlefield;
                            battlefield.RecruitCharacter(slotEnum, newChar, false);

                            RecruitActionLog recruitActionLog = new RecruitActionLog(duel.Turn, cardId, slotEnum);
                            targetPlayer.ActionLogList.Add(recruitActionLog);
                        }
                        else
                        {
                            var targetHand = targetPlayer.GetHand();
                            // Example: if the hand already holds BlitzHandMaxCount cards, a
                            // non-character pick is not added. It has still been removed from the
                            // wheel and hidden above.
                            if (targetHand.Count < DuelConstant.BlitzHandMaxCount)
                            {
                                targetHand.AddCard(info.CardId);
                            }
                        }
                    }
                }
            }
        }
    }
}
