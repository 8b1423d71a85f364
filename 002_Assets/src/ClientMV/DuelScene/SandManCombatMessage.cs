/*
 * Message carrying attacker slot, target position and combat presentation data for a combat
 * effect.
 */
using ClientMV.Data;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class SandManCombatMessage : Presentation.PresentationMessageBase
	{
		public Slot From;
		public Vector3 TargetPosition;
		public CombatPresentationData Data;
	}
}
