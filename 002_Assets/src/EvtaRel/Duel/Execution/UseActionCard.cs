/*
 * Plays an action card and queues its use for later processing. If the card is still in the hand,
 * Execute moves it to the end of the library when it is reusable and to the used zone otherwise.
 * It then finds the character in the target slot, if there is one, enqueues a UsedEventCardInfo,
 * and also keeps that same info as the last used one.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 액션 카드를 쓴다: 손패에서 사용한 카드 더미로 옮기고(다시 쓸 수 있는 카드는 덱 맨 뒤로), 트리거 처리가 그 효과를 낼 수 있도록 사용 정보를 쌓는다.
    /// </summary>
    public class UseActionCard : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        [JsonProperty]
        public readonly SlotEnum? SlotEnum;
        [JsonProperty]
        public readonly int CardId;
        [JsonProperty]
        public readonly bool IsReusable;
        [JsonProperty]
        public readonly bool IsShowCenter;
        [JsonProperty]
        public readonly bool IsShowBattleLog;

        [JsonConstructor]
        public UseActionCard(PlayerNo playerNo, SlotEnum? slotEnum, int cardId, bool isReusable, bool isShowCenter, bool isShowBattleLog)
        {
            PlayerNo = playerNo;
            SlotEnum = slotEnum;
            CardId = cardId;
            IsReusable = isReusable;
            IsShowCenter = isShowCenter;
            IsShowBattleLog = isShowBattleLog;
        }

        public override void Execute(Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            var hand = player.GetHand();
            // A card that has already left the hand is not moved again, but its use is still
            // queued below.
            if (hand.FindCardById(CardId) != null)
            {
                hand.RemoveCard(CardId);
                if (IsReusable)
                {
                    player.GetLibrary().Enqueue(CardId);
                }
                else
                {
                    player.GetUsedZone().AddCard(CardId);
                }
            }

            // The target id stays null when no slot is given or when the slot is empty.
            int? targetCharacterId = null;
            if (SlotEnum.HasValue)
            {
                var character = duel.Battlefield.GetSlot(SlotEnum.Value).GetCharacter();
                if (character != null)
                {
                    targetCharacterId = character.CardId;
                }
            }
            var info = new UsedEventCardInfo(PlayerNo, SlotEnum, targetCharacterId, CardId, IsShowBattleLog);
            duel.UsedEventCardInfos.Enqueue(info);
            duel.LastUsedEventCardInfo = info;
        }
    }
}
