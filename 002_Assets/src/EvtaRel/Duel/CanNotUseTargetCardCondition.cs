/*
 * Blocks one specific card, targetCardId, from being used while the condition holds. On add it
 * queues a UI execution naming the source card, then a SetCardAvailableStatus(false) that is
 * handed that same UI execution. Removal queues the same pair with both flags inverted. When the
 * end-turn begin phase falls on the source card owner's turn, the condition asks
 * PlayerConditionFactory for the executions that remove itself, since its duration is always null.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    public class CanNotUseTargetCardCondition : PlayerCondition
    {
        /// <summary>
        /// [JsonProperty] makes Json.NET include this private field when the condition is
        /// serialized.
        /// </summary>
        [JsonProperty]private readonly int targetCardId;
        
        public CanNotUseTargetCardCondition(int sourceId, int conditionId, int targetCardId) : base(sourceId, conditionId, null)
        {
            this.targetCardId = targetCardId;
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, Player player)
        {
            List<IExecution> exes = new List<IExecution>();
            CardDesc cardDesc = duel.FindCardDesc(SourceId);
            var cardAvailableExe = new HandCardCardAvailableUIExecution(SourceId, cardDesc.Name, targetCardId, true);
            exes.Add(cardAvailableExe);
            // The UI execution is queued first and also passed to the status change, so both refer
            // to the same notice.
            exes.Add(new SetCardAvailableStatus(targetCardId, false, cardAvailableExe));
            return exes;
        }

        public override List<IExecution> ProcessEndTurnBeginPhase(Duel duel, Player player)
        {
            List<IExecution> exes = new List<IExecution>();
            CardDesc cardDesc = duel.FindCardDesc(SourceId);
            // Removal happens only on the turn of the source card's owner; on the other player's
            // turn the condition stays.
            if (duel.TurnSide == cardDesc.Owner)
            {
                exes.AddRange(PlayerConditionFactory.CreateRemoveConditionExecution(duel, player.PlayerNo, this));
            }
            return exes;
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, Player player)
        {
            List<IExecution> exes = new List<IExecution>();
            CardDesc cardDesc = duel.FindCardDesc(SourceId);
            var cardAvailableExe = new HandCardCardAvailableUIExecution(SourceId, cardDesc.Name, targetCardId, false);
            exes.Add(cardAvailableExe);
            exes.Add(new SetCardAvailableStatus(targetCardId, true, cardAvailableExe));
            return exes;
        }

        public override object Clone()
        {
            // The constructor fixes duration to null, so only the ids and the target card are
            // carried over.
            return new CanNotUseTargetCardCondition(SourceId, ConditionId, targetCardId);
        }
    }
}
