/*
 * Combat trigger shots for a character or a leader attacking characters. Both advance the timeline
 * to AttackStartTime and choose combat data by the kind of attacker. The leader version can swap
 * defender hit effects for the trigger's own Hit prefab and shake the camera at each hit time.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel;
using Melvezo;
using UnityEngine;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class CharacterCombatToCharacterTriggerShot : CombatTriggerShotBase
    {
        public CharacterCombatToCharacterTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TriggerType triggerType)
            : base(trigger, from, targets, true)
        {
            // Knock-out triggers also play a groggy effect on the source, at the same time as the
            // start effect.
            if (triggerType == TriggerType.KnockOut)
            {
                messages.Add(duration, new TriggerGroggyEffect {From = from, Trigger = trigger});
            }

            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });

            duration += trigger.TriggerTiming["AttackStartTime"];
        }
        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData(CombatDataType.Character);
        }
    }

    /// <summary>리더가 캐릭터 공격 트리거 쇼트</summary>
    public class LeaderCombatToCharacterTriggerShot : CombatTriggerShotBase
    {
        public LeaderCombatToCharacterTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger, from, targets, true)
        {
            // The start blink is turned off because the start effect below carries the hit blink
            // for the targets itself.
            UseStartBlink = false;

            Prefab = trigger.TriggerPrefab;                 // 프리팹 받고

            // When a Hit prefab exists, each defender's play-effect flag is cleared, and
            // OnHitTiming plays that prefab at the defender's slot.
            if (Prefab.ContainsKey("Hit"))                  // 프리팹 중 Hit가 있으면
            {
                foreach (var data in Defenders)
                {
                    data.SetPlayEffectFlag(false);
                }
            }

            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });

            duration += trigger.TriggerTiming["AttackStartTime"];
        }

        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData(CombatDataType.Leader);
        }

        protected override void OnHitTiming(float startTime, CombatTargetData defender)
        {
            if (Prefab.ContainsKey("Hit"))
            {
                TriggerMessage.PlayPrefab(messages, startTime, defender.GetSlot(), Prefab["Hit"]);
            }

            // UseCameraShake is read as a flag. A value of 1 shakes the camera; a missing key
            // (default 0) or any other value, such as 0.5, does not.
            if (Timing.GetOrDefault("UseCameraShake", 0f).Approximately(1f))
            {
                TriggerMessage.PlayCameraShake(messages, startTime);
            }
        }
    }

}
