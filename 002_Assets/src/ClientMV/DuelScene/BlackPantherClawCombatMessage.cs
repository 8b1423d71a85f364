/*
 * Message data for a claw combat effect: attacker slot, presentation data and target position.
 */
using ClientMV.Data;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class BlackPantherClawCombatMessage : Presentation.PresentationMessageBase
	{
		public Slot From;
		public CombatPresentationData Data;
		public Vector3 TargetPosition;
	}
}
