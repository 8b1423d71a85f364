/*
 * Stages an absorb-then-land presentation. It pops a DropCosmicCube execution. If there is one,
 * the shot queues a battle log, an absorb message from the first target, an after-absorb particle,
 * a wind attack, and damage on the remaining targets. In every case, an action on the first target
 * slot then resets that slot's back state and brings a floating character back down. The landing
 * delay grows by the absorb and wind-attack durations only when a cube execution was found.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class HomeComingVultureAbsorbMessage : TriggerPresentationMessageBase
	{
		public Slot StartSlot;
		public Character TargetCharacter;
		public bool IsMyPlayer;
		public DropCosmicCube Execution;
	}

	public class HomeComingVultrueAbsorbAndDamage : TriggerShotBase
	{
		public HomeComingVultrueAbsorbAndDamage(TriggerPresentationData trigger , List<Slot> targets, Character character, TriggerExecution exec, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			// The null check below covers the case where Pop returns no cube execution.
			DropCosmicCube dropCubeExecution = exec.Executions.Pop<DropCosmicCube>();

			// Worked example: hold 0.5 + absorb 1.0 + wind 0.8 gives 2.3 with a cube and 0.5
			// without one.
			float windAttackStartDelay = Timing["FloatingHoldDelay"];
			if (dropCubeExecution != null)
			{
				string battleLog = BattleLogFactory.Trigger("VultureSpiderManHomecomingAdrianToomes", new List<TargetInfo>());
				messages.Add(duration, new ShowBattleLog(battleLog));

				messages.Add(duration, new HomeComingVultureAbsorbMessage { Trigger = trigger, StartSlot = targets[0], TargetCharacter = character, IsMyPlayer = duel.MyPlayerNo == character.Card.Controller, Execution = dropCubeExecution});

				TriggerPrefab particleEffectPrefab = Prefab["AfterAbsorb"];
				float effectStartDuration = Timing["AfterAbsorb"];
				windAttackStartDelay += Timing["AbsorbDuration"];

				TriggerMessage.PlayPrefab(messages, effectStartDuration, character, particleEffectPrefab, (obj) =>
				{
					MainTextureTargetContainer.Apply(obj, character, "billboard");
				});

				TriggerPrefab image = Prefab["WindAttack"];
				float windAttackStart = Timing["WindAttackStart"];
				windAttackStartDelay += Timing["WindAttackDuration"];

				TriggerMessage.PlayPrefab(messages, windAttackStart, character, image);

				// Only targets after the first are ground targets. They take damage when the wind
				// attack's duration ends.
				if (targets.Count > 1)
				{
					List<Slot> groundTargets = targets.GetRange(1, targets.Count - 1);
					TriggerMessage.PlayDamaged(messages, windAttackStart + Timing["WindAttackDuration"], groundTargets, trigger.HitData, Prefab["Hit"]);
				}
			}

			TriggerMessage.PlayAction(messages, windAttackStartDelay, targets[0], (slot) =>
			{
				slot.DetermineBackState(character.Card.Controller, character.Card.Controller == duel.MyPlayerNo, false);

				Transform tweenTransform = character.transform;
				HomeComingVultureLandingAction(character, tweenTransform.position).Play();
			});

			duration += trigger.Duration;
		}

		/// <summary>
		/// Returns an empty sequence when the character is not floating. Otherwise the character
		/// bounces down by FloatingDistance, and IsFloating is cleared only when the callback
		/// actually runs.
		/// </summary>
		public Tween HomeComingVultureLandingAction(Character character, Vector3 position)
		{
			Sequence characterMoveTweenSeq = DOTween.Sequence();
			if (character.IsFloating)
			{
				characterMoveTweenSeq.AppendCallbackFix(() =>
				{
					character.BounceUp(Timing["ReturnDuration"], -Timing["FloatingDistance"], Easing["ReturnEase"]);
					character.IsFloating = false;
				});
				// The interval gives the sequence the same length as the bounce, so whatever
				// follows it waits for the landing.
				characterMoveTweenSeq.AppendIntervalFix(Timing["ReturnDuration"]);
			}

			return characterMoveTweenSeq;
		}
	}
}
