/*
 * Starts a slot-machine duel while it is still at turn zero. In PvP, each player's action records
 * its own ready flag, and the duel starts on the action that finds the opponent's flag already
 * set. Outside PvP, only the action sent for the local player starts it. StartDuel queues the
 * opening flags, the per-slot and per-player restrictions, the timer start, turn 1 with Player1 as
 * turn side, the opening presentation and the spinning phase.
 */
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using System;
using System.Collections.Generic;
using IExecution = EvtaRel.Duel.Execution.IExecution;

namespace EvtaRel.Duel.Action
{
    public class SlotMachineStartDuel : DuelActionBase
    {
        public SlotMachineStartDuel(PlayerNo playerNo)
            : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            // Turn 0 means the duel has not begun. Once StartDuel's SetTurn(1) is applied, any
            // later start action fails validation.
            if (duel.Turn != 0) return false;

            return true;
        }

        protected List<IExecution> StartDuel(Duel duel)
        {
            List<IExecution> executions = new List<IExecution>();

            executions.Add(new SetDuelFlag(DuelFlag.DuelStarted, true));

            if (duel.DuelType.IsPvp()) 
            {
                executions.Add(new DisableWaitOpponent());
                executions.Add(new ShowOpponentLeader());
            }

            executions.Add(new ShowOpponentInitialDraw());

            executions.Add(new SetDuelFlag(DuelFlag.DisableTurnSkipButton, true));
            executions.Add(new SetDuelFlag(DuelFlag.CampaignDisableTrigger, true));
            executions.Add(new SetDuelFlag(DuelFlag.DisableHalfDamageCounter, true));
            executions.Add(new SetDuelFlag(DuelFlag.DisableCardReplace, true));
            executions.Add(new SetDuelFlag(DuelFlag.DuelStarted, true));


            foreach (var key in duel.Battlefield.GetSlots().Keys)
            {
                executions.Add(new SetSlotFlag(key, SlotFlag.DisableMoveAfterAttack));
            }

            foreach(var playerNo in Duel.GetPlayerNoList())
            {
                executions.Add(new SetPlayerFlag(playerNo, PlayerFlag.DisableBattleLineAttack));
            }

            {
                // The start time is read from the UTC clock of the node building the executions
                // and is carried inside the execution.
                DateTime utcNow = DateTime.UtcNow;
                executions.Add(new SetDuelTimerStartTime(utcNow));
                executions.Add(new SetTurn(1));
                executions.Add(new SetTurnSide(PlayerNo.Player1));

                executions.Add(new SetCustomPresentation(PresentationType.SlotMachineStart));
                executions.Add(new SetPhase(PlayerNo.Player1, Phase.SlotSpinningPhase));

                return executions;
            }
        }

        bool IsSingleplayReady(Duel duel)
        {
            if (!duel.DuelType.IsPvp())
            {
                return this.playerNo == duel.MyPlayerNo;
            }

            return false;
        }

        bool IsMultiplayReady(Duel duel)
        {
            // This checks the opponent's flag, not its own: Player1's action looks for
            // Player2Ready and Player2's for Player1Ready. The own flag set in Process is only
            // queued, so it is not yet in duel.Flags.
            var flag = this.playerNo == PlayerNo.Player1 ? DuelFlag.Player2Ready : DuelFlag.Player1Ready;
            return duel.Flags.Contains(flag);
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> executions = new List<IExecution>();

            // 全部ノードで準備作業が完了し、さらに既に片方がレディになっている時にはゲーム開始が出来る
            // VS戦の場合
            if (duel.DuelType.IsPvp())
            {
                DuelFlag flag = this.playerNo == PlayerNo.Player1 ? DuelFlag.Player1Ready : DuelFlag.Player2Ready;
                executions.Add(new SetDuelFlag(flag, true));
            }

            if (IsSingleplayReady(duel) || IsMultiplayReady(duel))
            {
                executions.AddRange(this.StartDuel(duel));
            }

            return executions;
        }
    }
}
