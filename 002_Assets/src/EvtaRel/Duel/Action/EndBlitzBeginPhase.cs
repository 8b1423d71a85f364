/*
 * Ends the blitz begin phase for the player whose turn it is and chooses the next phase. A player
 * with nothing to do (no recruit possible, no usable event card, no character sorting needed) is
 * marked SlotReady at once.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    class EndBlitzBeginPhase : DuelActionBase
    {
        public EndBlitzBeginPhase(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            if (duel.TurnSide != playerNo)
            {
                return false;
            }
            if (duel.Phase != Phase.BlitzBeginPhase)
            {
                return false;
            }
            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            bool gotoSpinningPhase = false;
            // Any single player with something to do sends the duel to BlitzPickCardPhase. If
            // neither has anything to do, the duel skips straight to BlitzCombatPhase.
            duel.ForeachPlayer(player =>
            {
                var isRecruitAble = BlitzDuelCalculator.CheckRecruitAble(duel, player.PlayerNo);
                var hasUsbaleEventCard = BlitzDuelCalculator.HasUsableEventCard(duel, player.PlayerNo);
                var needToSortCharacter = BlitzDuelCalculator.NeedToSortCharacter(duel, player.PlayerNo);
                if (isRecruitAble == false &&
                    hasUsbaleEventCard == false &&
                    needToSortCharacter == false)
                {
                    executions.Add(new SetPlayerFlag(player.PlayerNo, PlayerFlag.SlotReady, -1));
                }
                else
                {
                    gotoSpinningPhase = true;
                }
            });
            // Under DisableEndPhase no phase change is emitted, though the SlotReady flags above
            // are still set.
            if (duel.HasFlag(DuelFlag.DisableEndPhase) == false)
            {
                if (gotoSpinningPhase == true)
                {
                    executions.Add(new SetPhase(playerNo.GetOppositePlayerNo(), Phase.BlitzPickCardPhase));
                }
                else
                {
                    executions.Add(new SetPhase(playerNo.GetOppositePlayerNo(), Phase.BlitzCombatPhase));
                }
            }
            return executions;
        }
    }
}
