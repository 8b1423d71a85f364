/*
 * Replaces the listed cards as an action that spends acting power, wrapping ReplaceCard's
 * validation and processing.
 */
using EvtaRel.Duel.Execution;
using System;
using System.Collections.Generic;

namespace EvtaRel.Duel.Action
{
    [Serializable]
    public class ReplaceCardUseActingPower : ReplaceCard
    {
        public ReplaceCardUseActingPower(PlayerNo playerNo, List<int> cardIdList) : base(playerNo, cardIdList)
        {
        }
        public override bool Validate(Duel duel)
        {
            // Unlike the recruit variant, a failed acting-power check has no fallback here and
            // rejects the action before the base checks run.
            if (!DuelCalculator.CheckUseActingPowerActionValidate(duel, playerNo))
            {
                return false;
            }
            return base.Validate(duel);
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> res = new List<IExecution>();
            res.AddRange(base.Process(duel));
            // The cost executions are appended after the replacement ones.
            res.AddRange(DuelCalculator.ProcessUseActingPower(duel, playerNo,"UseActingPowerToReplaceCard", false));
            return res;
        }
    }
}
