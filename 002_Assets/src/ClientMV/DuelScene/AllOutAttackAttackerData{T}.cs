/*
 * Collects the distinct attackers from a list of per-slot combat results, takes the attacker of
 * the last result as the main attacker and the rest as supporting attackers, then derives the slot
 * list and looks up the matching formation. The constructor's order matters: attackers are
 * extracted first, and MainAttacker must be set before SelectRestAttackers reads its CardID.
 */
using System.Collections.Generic;
using System.Linq;
using static ClientMV.Data.DB;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;

namespace ClientMV.DuelScene
{
	public class AllOutAttackAttackerData<T> where T : ICombatPerSlotResult
	{
		/// <summary>
		/// Distinct attackers in order of first appearance; SlotEnums and NumAttackers both read
		/// this list.
		/// </summary>
		List<CombatCharacterResult> attackers;

		public AllOutAttackAttackerData(List<T> combatResults)
		{
			CombatResults = combatResults;
			ExtractUniqueAttackers();
			SelectMainAttacker();
			SelectRestAttackers();
			SlotEnums = attackers.Select(attacker => attacker.SlotEnum).ToList();
			FormationID = new AllOutAttackFormationID(SlotEnums);
			Formation = Data.DB.AllOutAttackFormationRepository.GetFormation(FormationID);
		}

		public List<T> CombatResults
		{
			get;
			private set;
		}

		public List<SlotEnum> SlotEnums
		{
			get;
			private set;
		}

		public CombatCharacterResult MainAttacker
		{
			get;
			private set;
		}

		public List<CombatCharacterResult> RestAttackers
		{
			get;
			private set;
		}

		public AllOutAttackFormationID FormationID
		{
			get;
			private set;
		}

		public AllOutAttackFormation Formation
		{
			get;
			private set;
		}

		void ExtractUniqueAttackers()
		{
			// GroupBy keeps groups in first-seen order, so attackers A, B, A, C yield [A, B, C]
			// and SlotEnums follow that order.
			attackers = CombatResults.GroupBy(
							combat => combat.Attacker.CardID
						).Select(combats => combats.First()).Select(combat => combat.Attacker).ToList();
		}

		void SelectMainAttacker()
		{
			// The last result decides the main attacker: for attackers A, B, A, C the main is C,
			// and the rest become [A, B].
			T lastCombatResult = CombatResults.LastOrDefault();
			if (lastCombatResult != null)
			{
				MainAttacker = lastCombatResult.Attacker;
			}
		}

		void SelectRestAttackers()
		{
			RestAttackers = new List<CombatCharacterResult>(attackers);
			// Removes the entry whose CardID matches the main attacker, leaving the others in
			// their extracted order.
			RestAttackers.Remove(attacker => attacker.CardID == MainAttacker.CardID);
		}

		public int NumAttackers()
		{
			return attackers.Count;
		}
	}
}
