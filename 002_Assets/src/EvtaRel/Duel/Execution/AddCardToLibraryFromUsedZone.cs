/*
 * Moves cards from a player's used zone back to the library in the order of CardIds, skipping ids
 * that are no longer in the used zone. The one-argument constructor means "every used card, with
 * presentation". On that first run, Execute writes the resolved list into CardIds.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 플레이어(PlayerNo)의 사용한 카드들(CardIds, 없으면 사용 영역 전부)을 사용 영역에서 덱으로 되돌린다. ShowPresentation: 연출할지.
    /// </summary>
    public class AddCardToLibraryFromUsedZone : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public List<int> CardIds { get; private set; }

        [JsonProperty]
        public readonly bool ShowPresentation;

        [JsonConstructor]
        public AddCardToLibraryFromUsedZone(PlayerNo playerNo, List<int> cardIds, bool showPresentation)
        {
            this.PlayerNo = playerNo;
            this.CardIds = cardIds;
            this.ShowPresentation = showPresentation;
        }

        /// <summary>
        /// Shorthand form: a null CardIds makes Execute take the whole used zone, with presentation
        /// turned on.
        /// </summary>
        public AddCardToLibraryFromUsedZone(PlayerNo playerNo)
            : this(playerNo, null, true)
        {
        }

        public override void Execute(Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            var usedZone = player.GetUsedZone();
            var library = player.GetLibrary();
            if (CardIds == null)
            {
                // The copy keeps the loop off the zone's own list while RemoveCard runs. Storing
                // it in CardIds also makes the recorded JSON list the actual ids that were moved.
                CardIds = new List<int>(usedZone.CardIdList);
            }
            foreach (var cardId in CardIds)
            {
                // Ids that are already gone are skipped, not treated as errors. A duplicate id,
                // for example [4, 4], moves card 4 once and skips the second entry.
                if (usedZone.FindCardById(cardId) == null)
                {
                    continue;
                }
                usedZone.RemoveCard(cardId);
                library.AddCard(cardId);
            }
        }
    }
}
