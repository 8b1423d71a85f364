/*
 * Enumerates three action kinds, Recruit, Move and TurnSkip, with values 0 to 2.
 */
namespace EvtaRel.Duel
{
    public enum LastUsedActionType
    {
        Recruit,
        Move,
        TurnSkip,
    }
}
