/*
 * Event kinds for roguelike nodes, marked serializable; DuelNormal is 0 and the default.
 */
using System;

namespace ClientMV.Roguelike
{
    [Serializable]
    public enum RoguelikeEventType
    {
        DuelNormal,
        DuelMinorBoss,
        DuelMainBoss,
        DuelAvoidable,
        Rest,
        ReviseDeck,
        PowerUp,
        Unknown,
    }
}
