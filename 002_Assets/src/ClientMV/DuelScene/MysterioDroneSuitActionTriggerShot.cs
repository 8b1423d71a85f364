/*
 * Looks up the source slot from the battlefield module and blinks it with the targets at
 * TriggerBlinkStartTime. It then queues the action message with the original card id.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;

namespace ClientMV.DuelScene
{
	public class MysterioDroneSuitActionMessage : TriggerPresentationMessageBase
	{
		public int OriginalCardID;
	}

	public class MysterioDroneSuitActionTriggerShot : TriggerShotBase
	{
		public MysterioDroneSuitActionTriggerShot(TriggerPresentationData trigger, SlotEnum sourceSlotEnum, List<Slot> targets, int originalCardId) : base(trigger)
		{
			BattlefieldModule battlefieldModule = GameSystem.FindModule<BattlefieldModule>();
			Slot from = battlefieldModule.GetSlot(sourceSlotEnum);

			TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, from, targets, TargetBlinkType.Hit);

			// The message is queued at the current duration, which is before the blink's start
			// time.
			messages.Add(duration, new MysterioDroneSuitActionMessage {Trigger = trigger, Targets = targets, OriginalCardID = originalCardId});

			// Worked example: blink 0.2 + effect 0.3 + play 1.0 adds 1.3.
			duration += Timing["TriggerBlinkStartTime"] + Timing["EffectStartTime"] + Timing["EffectPlayTime"];
		}
	}
}
