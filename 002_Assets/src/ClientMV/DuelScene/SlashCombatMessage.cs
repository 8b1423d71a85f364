/*
 * Message carrying combat presentation data, attacker slot and target position for a slash effect.
 */
using ClientMV.Data;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class SlashCombatMessage : Presentation.PresentationMessageBase
	{
		public CombatPresentationData Data;
		public Slot From;
		public Vector3 TargetPosition;
	}
}
