/*
 * Builds a timed presentation shot for a Vision move trigger. It walks the trigger's executions in
 * order and schedules messages on a running duration. A MoveCharacter execution gets a start
 * effect, the Vision move message and a move message, all timed from the trigger's timing table.
 * Every other execution is turned into its own shot and merged in at the current time.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;
using UnityEngine;
using Ex = EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class VisionMoveTriggerShot : SpecialTriggerShotBase
	{
		public VisionMoveTriggerShot(
			TriggerPresentationData trigger,
			Slot from,
			List<Ex.IExecution> execs,
			EvtaRel.Duel.Duel duel,
			Slot interSlot,
			Slot targetSlot) :
			base()
		{
			var triggerTiming = trigger.TriggerTiming;
			foreach (var exec in execs)
			{
				if (exec is Ex.MoveCharacter execM)
				{
					messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
					messages.Add(duration, new VisionMoveTriggerMessage
					{
						From = from,
						Trigger = trigger,
						InterSlot = interSlot,
						TargetSlot = targetSlot
					});

					// The move message is keyed MoveStartTime after the start effect; e.g. with
					// duration 0 and MoveStartTime 0.3, it lands at 0.3.
					duration += triggerTiming["MoveStartTime"];
					messages.Add(duration,
						new MoveCharacterTriggerMessage()
						{
							CardID = execM.CardID,
							StartSlotEnum = execM.StartSlotEnum,
							TargetSlotEnum = execM.TargetSlotEnum,
							SourceName = "Vision",
							TriggerType = EvtaRel.Data.TriggerType.MoveCharacter
						});
					// Advances past the floating, hold, move and return phases, so the next
					// execution starts only after this move has finished.
					duration += triggerTiming["FloatingDuration"] + triggerTiming["FloatingHoldDelay"];
					duration += triggerTiming["MoveDuration"] + triggerTiming["ReturnDuration"];
				}
				else
				{
					// Passed by ref so that the merged shot can push duration forward for the
					// executions after it.
					MakeShotAndMerge(exec, duel, ref duration);
				}
			}
		}
	}
}
