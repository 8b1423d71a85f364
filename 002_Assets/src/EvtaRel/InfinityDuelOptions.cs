/*
 * Carries the starting state for an infinity duel: the stage id, the card zones, optional HP,
 * resource and turn counts, and per-slot resource values. Setters are internal, so code outside
 * this assembly can read these values but not change them.
 */
using System.Collections.Generic;
using EvtaRel.Duel;

namespace EvtaRel
{
    public class InfinityDuelOptions
    {
        public InfinityDuelOptions(int stageId, Deck deck, Library library,
            UsedZone usedZone, Hand hand,
            int? playerMaxHp, int? playerCurrentHp, int? playerCurrentResource,
            int? infinityTotalTurn, int? resourceTurn,
            Dictionary<SlotEnum, int> fieldResource
        )
        {
            this.StageId = stageId;
            this.Deck = deck;
            this.Library = library;
            this.UsedZone = usedZone;
            this.Hand = hand;

            // The nullable values stay null when the caller has nothing to supply.
            this.PlayerMaxHp = playerMaxHp;
            this.PlayerCurrentHp = playerCurrentHp;
            this.PlayerCurrentResource = playerCurrentResource;
            this.InfinityTotalTurn = infinityTotalTurn;

            this.ResourceTurn = resourceTurn;
            this.FieldResource = fieldResource;
        }

        public int StageId { get; internal set; }
        public Deck Deck { get; internal set; }
        public Library Library { get; internal set; }
        public UsedZone UsedZone { get; internal set; }
        public Hand Hand { get; internal set; }

        public int? PlayerMaxHp { get; internal set; }
        public int? PlayerCurrentHp { get; internal set; }
        public int? PlayerCurrentResource { get; internal set; }
        public int? InfinityTotalTurn { get; internal set; }

        public int? ResourceTurn { get; internal set; }
        public Dictionary<SlotEnum, int> FieldResource { get; internal set; }

        /// <summary>
        /// int.Parse throws FormatException for non-numeric text and OverflowException for values
        /// outside int's range.
        /// </summary>
        public void SetStageId(string stageId)
        {
            StageId = int.Parse(stageId);
        }
    }
}
