/*
 * Queues one message that lights each player's matched slots and danger state. Before that, it
 * empties the matches of any player flagged as unable to make battle-line attacks.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using Silvervine;

namespace ClientMV.DuelScene
{
    class SlotMatchShot : PresentationShotBase
    {
        public SlotMatchShot(Duel duel, HashSet<SlotEnum> p1Matched, HashSet<SlotEnum> p2Matched, bool p1Danger, bool p2Danger)
        {
            // If player 1 cannot attack the battle line, none of its slots glow and player 2 is no
            // longer shown as in danger. The block below does the same in mirror image.
            if (duel.GetPlayer(PlayerNo.Player1).HasFlag(PlayerFlag.DisableBattleLineAttack))
            {
                p1Matched = new HashSet<SlotEnum>();
                p2Danger = false;
            }

            if (duel.GetPlayer(PlayerNo.Player2).HasFlag(PlayerFlag.DisableBattleLineAttack))
            {
                p2Matched = new HashSet<SlotEnum>();
                p1Danger = false;
            }

            messages.Add(duration, new SetGlowMatchedSlotMessage() { P1Matched = p1Matched, P2Matched = p2Matched, P1Danger = p1Danger, P2Danger = p2Danger});
        }
    }
}
