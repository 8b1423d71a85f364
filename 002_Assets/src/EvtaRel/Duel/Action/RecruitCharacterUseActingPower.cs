/*
 * Recruits a character as an action that uses acting power. Validation and processing extend the
 * base recruit and add an acting-power check and cost, both of which RecruitUnlimited lifts.
 */
using EvtaRel.Duel.Execution;
using System;
using System.Collections.Generic;

namespace EvtaRel.Duel.Action
{
    [Serializable]
    public class RecruitCharacterUseActingPower : DuelActionRecruitCharacter
    {
        public RecruitCharacterUseActingPower(PlayerNo playerNo, int cardId, SlotEnum slotEnum) : base(playerNo, cardId, slotEnum)
        {
        }
        public override bool Validate(Duel duel)
        {
            if (!DuelCalculator.CheckUseActingPowerActionValidate(duel, playerNo))
            {
                Player player = duel.GetPlayer(playerNo);
                // If the shared check fails, the recruit still passes when acting power remains or
                // RecruitUnlimited is set. For example, ActingPower 0 without the flag returns
                // false.
                if (player.ActingPower <= 0 && !player.HasFlag(PlayerFlag.RecruitUnlimited))
                {
                    return false;
                }
            }
            return base.Validate(duel);
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> res = new List<IExecution>();
            res.AddRange(base.Process(duel));
            // Base executions come first, then the cost for players without RecruitUnlimited.
            if (!duel.GetPlayer(playerNo).HasFlag(PlayerFlag.RecruitUnlimited))
            {
                res.AddRange(DuelCalculator.ProcessUseActingPower(duel, playerNo, null, false));
            }
            return res;
        }

    }
}
