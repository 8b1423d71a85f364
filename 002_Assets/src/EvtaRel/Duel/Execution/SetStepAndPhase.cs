/*
 * Sets the campaign step and start turn, then resets per-turn player state. The start turn is the
 * current turn clamped to at least 1, plus one when Player2 holds the turn. The last used event
 * card info is dropped unless the given player is the one on turn. Every player's action log and
 * BattleLineAttackOccurred flag are cleared.
 */
using Newtonsoft.Json;
using System;

namespace EvtaRel.Duel.Execution
{
    class SetStepAndPhase : ExecutionBase
    {
        [JsonProperty]
        readonly private PlayerNo playerNo;
        [JsonProperty]
        readonly private int step;

        [JsonConstructor]
        public SetStepAndPhase(PlayerNo playerNo, int step)
        {
            this.playerNo = playerNo;
            this.step = step;
        }

        public override void Execute(Duel duel)
        {
            duel.CampaignStep = step;
            duel.CampaignStartTurn = Math.Max(duel.Turn, 1);

            if (duel.TurnSide == PlayerNo.Player2)
                duel.CampaignStartTurn++;

            if (duel.TurnSide != playerNo)
                duel.LastUsedEventCardInfo = null;

            duel.ForeachPlayer(player =>
            {
                player.ActionLogList.Clear();
                if (player.HasFlag(PlayerFlag.BattleLineAttackOccurred))
                    player.ResetFlag(PlayerFlag.BattleLineAttackOccurred);
            });
        }
    }
}
