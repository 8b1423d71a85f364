using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 사용한 카드 더미(UsedZone)의 카드를 라이브러리 맨 뒤로 옮긴다. CardIds 가 없으면 더미의 카드 전부를 옮긴다.
    /// ShowPresentation 이면 옮기는 연출을 한다.
    /// </summary>
    public class AddCardToLibraryFromUsedZone : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly List<int> CardIds;

        [JsonProperty]
        public readonly bool ShowPresentation;

        [JsonConstructor]
        public AddCardToLibraryFromUsedZone(PlayerNo playerNo, List<int> cardIds, bool showPresentation)
        {
            this.PlayerNo = playerNo;
            this.CardIds = cardIds;
            this.ShowPresentation = showPresentation;
        }

        public AddCardToLibraryFromUsedZone(PlayerNo playerNo)
            : this(playerNo, null, false)
        {
        }

        public override void Execute(Duel duel)
        {
            Player player = duel.GetPlayer(PlayerNo);
            UsedZone usedZone = player.GetUsedZone();
            Library library = player.GetLibrary();
            List<int> cardIds = CardIds ?? usedZone.CardIdList.ToList();
            foreach (int cardId in cardIds)
            {
                if (usedZone.FindCardById(cardId) == null)
                {
                    continue;
                }
                usedZone.RemoveCard(cardId);
                library.Enqueue(cardId);
            }
        }
    }
}
