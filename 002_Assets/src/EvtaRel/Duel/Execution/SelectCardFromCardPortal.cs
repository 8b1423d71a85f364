/*
 * Execution that applies both players' picks from their Blitz card portals. For each player it
 * goes through that player's selection list. It takes each card it finds out of the portal and
 * hides it. A character card is then recruited onto the battlefield; a selected support card is
 * added to the hand. The duel is cast to BlitzDuel to reach each player's portal.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SelectCardFromCardPortal : ExecutionBase
    {
        [JsonProperty]
        public readonly List<SelectedCardInfo> Player1SelectedCardInfos;

        [JsonProperty]
        public readonly List<SelectedCardInfo> Player2SelectedCardInfos;

        [JsonConstructor]
        public SelectCardFromCardPortal(List<SelectedCardInfo> player1SelectedCardInfos, List<SelectedCardInfo> player2SelectedCardInfos)
        {
            this.Player1SelectedCardInfos = player1SelectedCardInfos;
            this.Player2SelectedCardInfos = player2SelectedCardInfos;
        }

        public override void Execute(Duel duel)
        {
            BlitzDuel blitzDuel = duel as BlitzDuel;
            foreach (PlayerNo playerNo in Duel.GetPlayerNoList())
            {
                // Player1 uses the Player1 list; any other player number uses the Player2 list.
                List<SelectedCardInfo> selectedCardInfos = playerNo == PlayerNo.Player1 ? this.Player1SelectedCardInfos : this.Player2SelectedCardInfos;
                Player player = duel.GetPlayer(playerNo);
                CardPortal cardPortal = blitzDuel.GetCardPortal(playerNo);
                Hand hand = player.GetHand();  //  手札を取得

                foreach (SelectedCardInfo selectedCardInfo in selectedCardInfos)
                {
                    int cardId = selectedCardInfo.CardId;  // 直感的なため変数を定義する
                    CardDesc card = duel.FindCardDesc(cardId);
                    // An ID that FindCardDesc cannot resolve is skipped, so the portal keeps that
                    // entry.
                    if (card == null)
                    {
                        continue;
                    }

                    // カードポータルからカードを取り出す
                    cardPortal.RemoveCard(cardId);
                    card.IsVisible = false;

                    if (selectedCardInfo.IsCharacterCard)
                    {    // キャラクターだった場合
                        // The stored slot value is cast straight to SlotEnum, so it must match one
                        // of the enum's values.
                        SlotEnum slotEnum = (SlotEnum)selectedCardInfo.SlotEnum;  // 直感的に把握できるようキャストする
                        // Goes up by one for each recruit from the portal; for example, a card
                        // recruited once before goes from 1 to 2.
                        card.RecruitCount += 1;
                        EvtaRel.Data.CardData cardData = duel.CardFactory.GetCardData(card);
                        Character character = new Character(duel.DuelType, card, cardData, duel.CardEnhanceTable.EnhanceTable);
                        // The flag is set before RecruitCharacter, so the character has it when
                        // placed in the slot.
                        character.SetFlag(CharacterFlag.ExileAfterKnockOut);  // 撃破されたらリムーヴゾーンに移動するようにフラグを付ける
                        Battlefield battlefield = duel.Battlefield;
                        battlefield.RecruitCharacter(slotEnum, character, false);
                        var recruitActionLog = new RecruitActionLog(duel.Turn, cardId, slotEnum);
                        player.ActionLogList.Add(recruitActionLog);
                    }
                    else
                    {
                        // An unselected support card has already been taken out of the portal
                        // above and is not added anywhere.
                        if (selectedCardInfo.IsSelected) // サポートカードが選択された場合　
                        {
                            hand.AddCard(selectedCardInfo.CardId);  // 手札に加える
                        }
                    }
                }
            }
        }
    } // class
} // namespace
