/*
 * Lets a player trade acting power for one resource during their own main phase in a Sakaar arena
 * duel. Validate decides when the action is allowed; Process builds the executions, adding the
 * resource before spending the acting power.
 */
using EvtaRel.Duel.Execution;
using System;
using System.Collections.Generic;

namespace EvtaRel.Duel.Action
{
    [Serializable]
    public class GainResourceAction : DuelActionBase
    {
        public GainResourceAction(PlayerNo playerNo) : base(playerNo)
        {
        }
        public override bool Validate(Duel duel)
        {
            if (!duel.DuelType.IsSakaarArena()) return false;
            if (duel.Phase != Phase.MainPhase) return false;
            if (duel.TurnSide != playerNo) return false;
            if (!DuelCalculator.CheckUseActingPowerActionValidate(duel, playerNo)) return false;
            return true;
        }
        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> res = new List<IExecution>(); ;
            // Validate does not check this setting, so a valid action can still return an empty
            // list.
            if (duel.BattleConfig.AbleToGetResourceUseActingPower)
            {
                res.AddRange(TriggerHelper.ProcessAddPlayerResource(duel, playerNo, 1, Duel.GetLeaderId(playerNo)));
                res.AddRange(DuelCalculator.ProcessUseActingPower(duel, playerNo, null, false));
            }
            return res;
        }
    }
}
