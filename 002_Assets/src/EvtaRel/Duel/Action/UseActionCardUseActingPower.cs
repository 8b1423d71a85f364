/*
 * Plays an action card as an action that spends acting power. The shared check gates the base
 * validation, and the cost follows the card's own executions.
 */
using EvtaRel.Duel.Execution;
using System;
using System.Collections.Generic;

namespace EvtaRel.Duel.Action
{
    [Serializable]
    public class UseActionCardUseActingPower : DuelActionUseActionCard
    {
        public UseActionCardUseActingPower(PlayerNo playerNo, int cardID, SlotEnum? targetSlotEnum) : base(playerNo, cardID, targetSlotEnum)
        {
        }
        public override bool Validate(Duel duel)
        {
            if (!DuelCalculator.CheckUseActingPowerActionValidate(duel, playerNo))
            {
                return false;
            }
            return base.Validate(duel);
        }


        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> res = new List<IExecution>(); ;
            res.AddRange(base.Process(duel));
            // The card description's name sets the last argument of the cost step. It is true only
            // for "VishantisOmnipotence" and false for every other card.
            bool isGoddess = duel.FindCardDesc(cardId).Name == "VishantisOmnipotence";
            res.AddRange(DuelCalculator.ProcessUseActingPower(duel, playerNo, "UseActingPowerToActionCard", isGoddess));
            return res;
        }
    }
}
