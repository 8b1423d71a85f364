/*
 * Derives, from one all-out attack's per-slot combat results, the distinct attacking cards, the
 * main attacker, the other attackers, their slots and the matching formation. The order in the
 * constructor matters: the unique list must exist before the remaining attackers and the slots are
 * taken from it, and the formation ID is built from those slots. For results by cards A, B, A, the
 * attackers are [A, B], the main attacker is A, the rest are [B], and SlotEnums holds A's slot and
 * then B's slot.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    public class AllOutAttackAttackerData
    {
        private List<CombatCharacterResult> attackers;
        public List<CombatPerSlotLeaderResult> CombatResults { get; private set; }
        public List<SlotEnum> SlotEnums { get; private set; }
        public CombatCharacterResult MainAttacker { get; private set; }
        public List<CombatCharacterResult> RestAttackers { get; private set; }
        public AllOutAttackFormationID FormationID { get; private set; }
        public AllOutAttackFormation Formation { get; private set; }

        public AllOutAttackAttackerData(List<CombatPerSlotLeaderResult> combatResults)
        {
            CombatResults = combatResults;

            ExtractUniqueAttackers();
            SelectMainAttacker();
            SelectRestAttackers();

            SlotEnums = attackers.Select(attacker => attacker.SlotEnum).ToList();
            FormationID = new AllOutAttackFormationID(this.SlotEnums);
            Formation = DB.AllOutAttackFormationRepository.GetFormation(FormationID);
        }

        private void ExtractUniqueAttackers()
        {
            // Groups by CardID and keeps the first result of each group, so the order follows each
            // card's first appearance.
            attackers = CombatResults
            .GroupBy(combat => combat.Attacker.CardID)
            .Select(group => group.First())
            .Select(combat => combat.Attacker)
            .ToList();
        }

        private void SelectMainAttacker()
        {
            // The main attacker is the card that makes the last attack, not the first.
            var lastAttack = CombatResults.LastOrDefault();
            if (lastAttack != null)
            {
                MainAttacker = lastAttack.Attacker;
            }
        }

        private void SelectRestAttackers()
        {
            RestAttackers = new List<CombatCharacterResult>(attackers);
            RestAttackers.Remove(attacker => attacker.CardID == MainAttacker.CardID);
        }

        public int NumAttackers()
        {
            return attackers.Count;
        }
    }
}
