/*
 * Stops a player's slot spin during the spinning phase, using the same handshake as the
 * action-card phase. A stop either just marks the player SlotReady, or, when the spin can finish,
 * clears the opponent's mark, queues recruitment from the slot machine and moves to the
 * action-card phase. The phase stored in the action must match the duel's current phase.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using IExecution = EvtaRel.Duel.Execution.IExecution;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

namespace EvtaRel.Duel.Action
{
    class StopSlotMachine : DuelActionBase
    {
        [JsonProperty]
        Phase currentPhase;
        [JsonProperty]
        int slotIndex;
        [JsonProperty]
        int slotSpeed;
        public StopSlotMachine(PlayerNo playerNo, Phase p, int index, int speed) : base(playerNo)
        {
            currentPhase = p;
            slotIndex = index;
            slotSpeed = speed;
        }

        public override bool Validate(Duel duel)
        {
            if (duel.Phase != this.currentPhase)
            {
                return false;
            }

            // The spinning phase is the only phase this action accepts.
            switch (this.currentPhase)
            {
                case Phase.SlotSpinningPhase:
                    return true;
            }

            return false;
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> executions = new List<IExecution>();

            bool player1CanRecruit = SlotMachineDuelCalculator.CheckRecruitAble(duel, PlayerNo.Player1);
            bool player2CanRecruit = SlotMachineDuelCalculator.CheckRecruitAble(duel, PlayerNo.Player2);

            bool isOppositeReady = duel.GetPlayer(playerNo.GetOppositePlayerNo()).HasFlag(PlayerFlag.SlotReady);
            bool isContinue = false;
            // The spin finishes when the opponent has already stopped, or when the opponent cannot
            // recruit and so has nothing to stop. Example: Player1 stops, Player2 lacks SlotReady
            // and cannot recruit, so isContinue becomes true.
            if(isOppositeReady)
            {
                isContinue = true;
            }else if (playerNo == PlayerNo.Player1)
            {
                isContinue = !player2CanRecruit;
            } else
            {
                isContinue = !player1CanRecruit;
            }

            if (isContinue)
            {
                // The recruit calculator takes a SlotMachineDuel, so this action is meant only for
                // slot-machine duels.
                SlotMachineDuel slotMachineDuel = duel as SlotMachineDuel;
                executions.Add(new UnsetPlayerFlag(playerNo.GetOppositePlayerNo(), PlayerFlag.SlotReady));
                executions.AddRange(SlotMachineDuelCalculator.CreateRecruitFromSlotMachineExecutions(slotMachineDuel));

                executions.Add(new SetPhase(duel.TurnSide, Phase.SlotActionCardPhase, 1f));
            }
            else
            {
                executions.Add(new SetPlayerFlag(playerNo, PlayerFlag.SlotReady));
            }           

            return executions;
        }
    }
}
