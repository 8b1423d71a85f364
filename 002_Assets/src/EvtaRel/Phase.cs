/*
 * Duel phases with fixed numbers; StringEnumConverter writes them to JSON as names, not numbers.
 */
using EvtaRel.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Phase {
        /// <summary>
        /// Invalid is 0, the default, so an unset Phase is never a real phase.
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// Values 1 to 7 form the normal turn cycle, in order from turn start to turn end.
        /// </summary>
        TurnBeginPhase = 1,
        EveryTurnTriggerPhase = 2,
        MainPhase = 3,
        LeaderAutoAttackPhase = 4,
        BattleLineAttackPhase = 5,
        DrawPhase = 6,
        TurnEndPhase = 7,

        /// <summary>
        /// Blitz phases hold 8 to 11, Elimination 12 to 16, and Slot 17 to 20.
        /// </summary>
        BlitzBeginPhase = 8,
        BlitzPickCardPhase = 9,
        BlitzBeforeCombatPhase = 10,
        BlitzCombatPhase = 11,

        EliminationBeginPhase = 12,
        EliminationPreCombatTriggerPhase = 13,
        EliminationCombatPhase = 14,
        EliminationPostCombatTriggerPhase = 15,
        EliminationCleanUpPhase = 16,

        SlotBeginPhase = 17,
        SlotSpinningPhase = 18,
        SlotActionCardPhase = 19,
        SlotMainPhase = 20
    }
}
