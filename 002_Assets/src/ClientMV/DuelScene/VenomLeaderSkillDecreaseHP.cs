/*
 * Presents the HP loss on the caster's own leader: a leader blink, the common skill start, the
 * effect and finally a hit on that player. The effect and hit times come from the trigger's own
 * timing table.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class VenomLeaderSkillDecreaseHp : LeaderSkillShotBase
	{
		public VenomLeaderSkillDecreaseHp(TriggerPresentationData trigger, Leader from, List<Slot> targets) : base(trigger, from)
		{
			var triggerTiming = trigger.TriggerTiming;
			
			messages.Add(duration, new TriggerStartLeaderEffect()
			{
				HitBlinkList = new List<Leader>(){from},
				Trigger = trigger
			});
			
			TriggerMessage.PlayLeaderSkillStart(messages, Timing["OnTurnEffectStartTime"], from, trigger);
			
			messages.Add(triggerTiming["OnVenomEffectStartTime"], new VenomLeaderSkillTriggerMessage(){Leader = from, Trigger = trigger});
			
			messages.Add(triggerTiming["OnTurnHitStartTime"], new HitLeaderMessage()
			{
				Player = from.PlayerNo,
				HitEffect = "Prefabs/FX/Eff_Hit",
			});
			
			// The shot ends when the hit starts, so the hit animation's own length is not waited
			// for.
			duration += triggerTiming["OnTurnHitStartTime"];
		}
	}
}
