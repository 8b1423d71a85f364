/*
 * Turns a leader's free-resource mode on or off, in a duel where debug actions are usable. Turning
 * it on first refills the leader's resources to their maximum.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class SetLeaderIgnoreConsumeResourceScript : DuelActionBase
    {
        [JsonProperty] private readonly bool ignoreConsumeResource;

        public SetLeaderIgnoreConsumeResourceScript(PlayerNo playerNo, bool ignoreConsumeResource)
            : base(playerNo)
        {
            this.ignoreConsumeResource = ignoreConsumeResource;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            // Only enabling refills. Disabling leaves the current resource count as it is.
            if (ignoreConsumeResource)
            {
                var player = duel.GetPlayer(playerNo);
                // With a maximum of 10 and 3 left, the count is set to 10 and 7 is reported as
                // recovered.
                var recoverResourceCount = player.MaxResourceCount - player.ResourceCount;
                executions.Add(new SetPlayerResourceCount(playerNo, player.MaxResourceCount, recoverResourceCount));
            }
            // The flag execution comes after any refill execution, and it is added in both cases.
            executions.Add(new SetLeaderIgnoreConsumeResource(playerNo, ignoreConsumeResource));
            // Unlike the other steps, this changes the duel directly during Process instead of
            // through an execution. It happens whether the flag is turned on or off.
            duel.NeedMatchStateUpdate = true;
            return executions;
        }
    }
}
