/*
 * Builds a leader-skill presentation that queues a start blink, a skill message and a
 * resource-change message, then adds a cosmic cube execution only when targets exist. The shot's
 * length depends on that same branch.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class AntManLeaderSkillTriggerShot : LeaderSkillShotBase
	{
		public AntManLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, Leader oppLeader, List<Slot> targets, SetPlayerResourceCount setPlayerResource, IExecution setCosmicCube, Duel duel) 
			: base(trigger, leader)
		{
			messages.Add(duration, new TriggerStartEffect() {Trigger = trigger, EffectBlinkList = targets});
			
			messages.Add(duration, new AntManLeaderSkillTriggerMessage()
			{
				Trigger = trigger,
				MyLeader = leader,
				OppLeader = oppLeader,
				Targets = targets,
			});
			
			// The resource change is scheduled at its own timing key, not at duration. PlayEffect
			// is false, and IsBattleLineAttack is filled from IsMuteGetResourceVoice.
			messages.Add(Timing["ResourceDownTime"], new SetLeaderResourceMessage()
			{
				Player = setPlayerResource.PlayerNo,
				ResultResourceCount = setPlayerResource.ResultResourceCount,
				ChangeResourceCount = setPlayerResource.ChangeResourceCount,
				FromSlotEnum = setPlayerResource.FromSlotEnum,
				IsBattleLineAttack = setPlayerResource.IsMuteGetResourceVoice,
				PlayEffect = false,
			});

			// With targets, the shot runs for the full trigger length and merges the cube
			// execution at ResourceDiscoverTime. With an empty list, it holds only for
			// ProjectileMoveTime.
			if (0 < targets.Count)
			{
				duration += trigger.Duration;
				Merge(setCosmicCube, duel, Timing["ResourceDiscoverTime"]);
			}
			else
			{
				duration += Timing["ProjectileMoveTime"];
			}
		}
	}
}
