/*
 * Swaps target cards into a player's hand, one target at a time. For each target that is in the
 * library and not yet in hand, the first hand card outside CardIdList goes back to the library,
 * then the target moves into hand.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 듀얼 시작 전 손패를 바꾼다: 덱에 남은 대상 카드를 손으로 가져오고, 그 대신 대상이 아닌 손패를 덱(Library)의 끝으로 돌려보낸다.
    /// </summary>
    public class ForceReplaceTargetHandCardScript : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly List<int> CardIdList;

        [JsonConstructor]
        public ForceReplaceTargetHandCardScript(PlayerNo playerNo, List<int> cardIdList)
        {
            PlayerNo = playerNo;
            CardIdList = cardIdList;
        }

        public override void Execute(Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            var hand = player.GetHand();
            var library = player.GetLibrary();
            foreach (var cardId in CardIdList)
            {
                // Targets that are already in hand, or are not in the library, are skipped without
                // swapping anything out.
                if (hand.CardIdList.Contains(cardId) || !library.CardIdList.Contains(cardId))
                {
                    continue;
                }
                // The list is recomputed for every target, so placed targets are never sent back.
                // Example: hand [1, 2] with targets [5, 6] puts 1 back for 5, then 2 back for 6.
                var returned = hand.CardIdList.Where(id => !CardIdList.Contains(id)).ToList();
                // When the hand holds only targets, nothing is returned, but the target is still
                // added, so the hand grows by one.
                if (returned.Count > 0)
                {
                    hand.RemoveCard(returned[0]);
                    library.AddCard(returned[0]);
                }
                library.RemoveCard(cardId);
                hand.AddCard(cardId);
            }
        }
    }
}
