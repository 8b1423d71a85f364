/*
 * Base for conditions attached to a player rather than to a card. It stores the source id,
 * condition id, optional duration and a settable ElapsedTurn. It offers add, remove, end-turn
 * begin phase and after-move hooks, each returning an empty execution list unless a subclass
 * overrides it. Subclasses must implement Clone; the ones shown copy ElapsedTurn by hand because
 * the constructor does not take it.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
    public abstract class PlayerCondition : ICloneable
    {
        protected PlayerCondition(int sourceId, int conditionId, int? duration = null)
        {
            SourceId = sourceId;
            ConditionId = conditionId;
            Duration = duration;
        }

        public int SourceId { get; private set; }
        public int ConditionId { get; private set; }
        public int? Duration { get; private set; }
        /// <summary>
        /// This is the only publicly settable member. It starts at 0 and is not set by the
        /// constructor.
        /// </summary>
        public int ElapsedTurn { get; set; }

        public virtual List<IExecution> ProcessAddCondition(Duel duel, Player player)
        {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessEndTurnBeginPhase(Duel duel, Player player)
        {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessRemoveCondition(Duel duel, Player player)
        {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessAfterMove(Duel duel, Player player)
        {
            return new List<IExecution>();
        }


        public abstract object Clone();
    }
}
