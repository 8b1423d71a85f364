/*
 * Trigger presentation messages that carry projectile data for a web aimed at characters or at a
 * slot.
 */
using ClientMV.Data;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class SpiderWebToCharacterMessage : TriggerPresentationMessageBase
	{
		public ProjectileBaseData PresentationData;
	}

	public class SpiderWebToSlotMessage : TriggerPresentationMessageBase
	{
		public ProjectileBaseData PresentationData;
	}
}
