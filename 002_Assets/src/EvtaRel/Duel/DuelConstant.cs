/*
 * Shared numeric duel settings kept as static readonly fields on one class, so every reader sees
 * the same values. Because they are readonly rather than const, callers read them at run time
 * instead of having them copied in when compiled.
 */
namespace EvtaRel.Duel
{
    public class DuelConstant
    {
        public static readonly int DefaultResourceCountMax = 6;
        public static readonly int ResourceCountMaxByTrigger = 9;
        public static readonly int DefenderCounterRatio = 100;
        public static readonly int MaximumDropResourceCount = 3;
        public static readonly int MinimumDropResourceCount = 1;
        public static readonly int ConditionStartId = 1000;
        public static readonly int MinimumLineMatchCount = 3;
        public static readonly int MinimumLaneMatchCount = 4;
        public static readonly int MinimumRewradGameSecond = 300;
        public static readonly int Player1LeaderId = -100;
        public static readonly int Player2LeaderId = -200;
        public static readonly int ExhaustDuration = 3;
        public static readonly int DuelVersion = 10007;
        public static readonly int InitialMaxHandAfterDraw = 4;
        public static readonly int BlitzHandMaxCount = 5;
    }
}
