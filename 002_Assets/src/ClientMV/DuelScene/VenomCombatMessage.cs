/*
 * Message carrying attacker slot and combat presentation data for a combat effect.
 */
using ClientMV.Data;

namespace ClientMV.DuelScene
{
	public class VenomCombatMessage : Presentation.PresentationMessageBase
	{
		public Slot From;
		public CombatPresentationData Data;
	}
}
