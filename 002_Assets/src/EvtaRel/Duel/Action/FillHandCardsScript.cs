/*
 * Debug action that appends the draw executions DuelCalculator.CreateDrawCardExecutions builds for
 * count cards, followed by a RemoveHandCardReplaceFlag execution for the same player.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    class FillHandCardsScript : DuelActionBase
    {

        [JsonProperty] private readonly int count;

        public FillHandCardsScript(PlayerNo playerNo, int count) : base(playerNo)
        {
            this.count = count;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            ret.AddRange(DuelCalculator.CreateDrawCardExecutions(duel, playerNo, count));
            // Queued after the draw executions, so it comes after all of them in the list.
            ret.Add(new RemoveHandCardReplaceFlag(this.playerNo));
    
            return ret;
        }
    }
}
