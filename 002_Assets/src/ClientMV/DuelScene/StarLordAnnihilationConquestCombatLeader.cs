/*
 * Leader combat message carrying attacker slot, target data and combat presentation data.
 */
using ClientMV.Data;

namespace ClientMV.DuelScene
{
	public class StarLordAnnihilationConquestCombatLeader : Presentation.PresentationMessageBase
	{
		public Slot From;
		public CombatTargetData Target;
		public CombatPresentationData Data;
	}
}
