/*
 * A player condition that, while attached, marks its player as unable to use event cards. Adding
 * it yields a SetPlayerFlag execution for PlayerFlag.CanNotUseEventCard, and removing it yields
 * the matching UnsetPlayerFlag. It returns executions and does not touch the player directly.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
    public class CanNotUseEventCardCondition : PlayerCondition
    {
        public CanNotUseEventCardCondition(int sourceId, int conditionId, int? duration) : base(sourceId, conditionId, duration)
        {
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, Player player)
        {
            List<IExecution> exes = new List<IExecution>();
            exes.Add(new SetPlayerFlag(player.PlayerNo, PlayerFlag.CanNotUseEventCard,-1));
            return exes;
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, Player player)
        {
            List<IExecution> exes = new List<IExecution>();
            exes.Add(new UnsetPlayerFlag(player.PlayerNo,PlayerFlag.CanNotUseEventCard, -1));
            return exes;
        }

        public override object Clone()
        {
            var condition = new CanNotUseEventCardCondition(SourceId, ConditionId, Duration);
            // ElapsedTurn is not a constructor argument, so it is copied here; without this line
            // the clone would start at zero.
            condition.ElapsedTurn = ElapsedTurn;
            return condition;
        }
    }
}
