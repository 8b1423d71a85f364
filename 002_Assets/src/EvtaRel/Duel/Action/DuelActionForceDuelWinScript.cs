/*
 * Debug action that ends the duel, passing this action's player and the current UTC time to
 * EndDuel.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{

    public class DuelActionForceDuelWinScript : DuelActionBase
    {

        public DuelActionForceDuelWinScript(PlayerNo playerNo) : base(playerNo)
        {
        }


        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            // In Infinity duels, the executions from ClearInfinityStageScript.Process are queued
            // first, so they come before EndDuel; that script's Validate is not called.
            if (duel.DuelType == DuelType.Infinity)
            {
                ret.AddRange(new ClearInfinityStageScript(playerNo).Process(duel));
            }

            ret.Add(new EndDuel(playerNo, DateTime.UtcNow, false, false, 0));

            return ret;
        }
    }
}
