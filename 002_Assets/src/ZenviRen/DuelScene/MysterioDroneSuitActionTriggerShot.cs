/*
 * Finds the source slot from its slot enum through the battlefield module and blinks from it at
 * TriggerBlinkStartTime. It then queues a MysterioDroneSuitActionMessage with the targets and the
 * original card ID at the current duration.
 */
using System.Collections.Generic;
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;

namespace ZenviRen.DuelScene
{
	public class MysterioDroneSuitActionTriggerShot : TriggerShotBase
	{
		public MysterioDroneSuitActionTriggerShot(TriggerPresentationData trigger, SlotEnum sourceSlotEnum, List<Slot> targets, int originalCardId) : base(trigger)
		{
			Slot from = GameSystem.FindModule<BattlefieldModule>().GetSlot(sourceSlotEnum);
			TriggerMessage.PlayBlink(this.messages, this.Timing["TriggerBlinkStartTime"], trigger, from, targets, TargetBlinkType.Hit, false);
			this.messages.Add(this.duration, new MysterioDroneSuitActionMessage
			{
				Trigger = trigger,
				Targets = targets,
				OriginalCardID = originalCardId
			});
            // The added length is the sum of three timings: the blink start, the effect start and
            // the effect play time.
            this.duration += this.Timing["TriggerBlinkStartTime"] + this.Timing["EffectStartTime"] + this.Timing["EffectPlayTime"];
		}
	}
}
