/*
 * Message carrying presentation data, attacker slot and defender target data for leader combat.
 */
using ClientMV.Data;

namespace ClientMV.DuelScene
{
	public class GridCombatLeaderMessage : Presentation.PresentationMessageBase
	{
		public CombatPresentationData Data;
		public Slot From;
		public CombatTargetData Defender;
	}
}
