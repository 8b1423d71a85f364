/*
 * Holds a snapshot of one area condition's fields in readonly fields, taken when it is
 * constructed.
 */
using EvtaRel;
using EvtaRel.Duel;
using System.Collections.Generic;

namespace ClientMV.BattlefieldInformation
{
    public class AreaConditionInformation
    {
        public readonly int SourceId;
        public readonly int ConditionId;
        /// <summary>
        /// readonly stops reassignment of the field only. The list it refers to can still be
        /// changed through this reference.
        /// </summary>
        public readonly List<SlotEnum> Area;
        public readonly int? Duration;
        public readonly int ElapsedTurn;
        public readonly List<int> EffectCardList;

        public AreaConditionInformation(AreaCondition condition)
        {
            SourceId = condition.SourceId;
            ConditionId = condition.ConditionId;
            Area = condition.Area;
            Duration = condition.Duration;
            ElapsedTurn = condition.ElapsedTurn;
            EffectCardList = condition.EffectCardList;
        }
    }
}
