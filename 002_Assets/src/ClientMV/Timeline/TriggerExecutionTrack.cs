/*
 * A scheduler track whose clips, when they start playing, read the duel's current battlefield to
 * build one trigger execution. They turn it into presentation shots and queue those on the track's
 * shared scheduler. When a clip pauses, that scheduler is cleared.
 */
using ClientMV.DuelScene;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ClientMV.Timeline
{
	[TrackClipType(typeof(TriggerExecutionPlayable))]
	[TrackMediaType(TimelineAsset.MediaType.Script)]
	public class TriggerExecutionTrack : SchedulerTrack
	{
	}

	public class TriggerExecutionBehaviour : PlayableBehaviour
	{
		/// <summary>
		/// Set by Initialize; OnBehaviourPause and OnBehaviourPlay read these fields, so Initialize
		/// must run before playback.
		/// </summary>
		SchedulerTrack track;
		SlotEnum sourceSlotEnum;
		TriggerType triggerType;
		ActionType actionType;
		List<SlotEnum> targetSlotEnums;

		public void Initialize(SchedulerTrack track_, SlotEnum sourceSlotEnum_, TriggerType triggerType_, ActionType actionType_, List<SlotEnum> targetSlotEnums_)
		{
			track = track_;
			sourceSlotEnum = sourceSlotEnum_;
			triggerType = triggerType_;
			actionType = actionType_;
			targetSlotEnums = targetSlotEnums_;
		}

		public override void OnBehaviourPause(Playable playable, FrameData info)
		{
			track.ClearScheduler();
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
			var duelModule = GameSystem.FindModule<DuelModule>();
			// With no DuelModule found, nothing is queued.
			if (duelModule == null)
				return;

			var targets = new List<TargetInfo>();
			var targetCardIdToSlotEnums = new Dictionary<int, SlotEnum>();
			var battleView = duelModule.Duel.Battlefield;

			var sourceSlotView = battleView.GetSlot(sourceSlotEnum);
			var sourceView = sourceSlotView.GetCharacter();
			// An empty source slot stops the clip with a warning and no shots; an empty target
			// slot below does not.
			if (sourceView == null)
			{
				Debug.LogWarningFormat("{0} 에는 캐릭터가 없습니다.", sourceSlotEnum);
				return;
			}

			// The card-id map starts with the source. A target holding the same card id then
			// overwrites that entry through the indexer instead of throwing, as a second Add
			// would.
			targetCardIdToSlotEnums.Add(sourceView.CardId, sourceSlotEnum);

			foreach (var targetSlotEnum in targetSlotEnums)
			{
				var targetSlotView = battleView.GetSlot(targetSlotEnum);
				var targetView = targetSlotView.GetCharacter();
				if (targetView != null)
				{
					targets.Add(new TargetInfo(targetView.Owner, targetSlotEnum, targetView.CardId, targetView.Name));
					targetCardIdToSlotEnums[targetView.CardId] = targetSlotEnum;
				}
				else
				{
					// An empty target slot still becomes a target, holding only the slot's player
					// number and slot.
					targets.Add(new TargetInfo(targetSlotView.PlayerNo, targetSlotEnum));
				}
			}

			var triggerExecution = new EvtaRel.Duel.Execution.TriggerExecution(sourceView.CardId, sourceView.Name, triggerType, actionType, targets, targetCardIdToSlotEnums, new List<IExecution>(), sourceSlotView.PlayerNo, false);
			var interpreter = GameSystem.FindModule<PresentationInterpreter>();
			// The interpreter gets a one-element list, and every returned shot is added in order
			// to the scheduler that the track's mixer updates each frame.
			var shots = interpreter.Interpret(new List<IExecution> { triggerExecution });

			foreach (var shot in shots)
				track.AddShot(shot);
		}
	}
}
