/*
 * Message carrying attacker slot and combat presentation data for a start-of-combat shake.
 */
using ClientMV.Data;

namespace ClientMV.DuelScene
{
	public class HulkCombatStartShakeMessage : Presentation.PresentationMessageBase
	{
		public Slot From;
		public CombatPresentationData Data;
	}
}
