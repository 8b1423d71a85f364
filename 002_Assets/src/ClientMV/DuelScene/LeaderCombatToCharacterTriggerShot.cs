/*
 * Builds a leader-to-character combat shot with no start blink. When the trigger's prefab table
 * has a "Hit" entry, each defender's own hit effect is turned off, and OnHitTiming plays that
 * prefab on the defender's slot instead. A camera shake can also be added on each hit.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 리더 전투
    /// </summary>
    public class LeaderCombatToCharacterTriggerShot : CombatTriggerShotBase
    {
        public LeaderCombatToCharacterTriggerShot(TriggerPresentationData trigger, 
            Slot from, List<Slot> targets) : base(trigger, from, targets, true)
        {
            UseStartBlink = false;
            Prefab = trigger.TriggerPrefab;
            // Without a Hit prefab, defenders keep their play-effect flag and OnHitTiming queues
            // no prefab.
            if (Prefab.ContainsKey("Hit"))
            {
                foreach (var defender in Defenders)
                {
                    defender.SetPlayEffectFlag(false);
                }
            }

            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });

            //쏘는 딜레이 추가
            this.duration += trigger.TriggerTiming["AttackStartTime"];
        }

        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData(CombatDataType.Leader);
        }

        /// <summary>
        /// Queues the Hit prefab at the given hit time. Because GetOrDefault falls back to 0, the
        /// camera shake is added only when UseCameraShake is set to about 1.
        /// </summary>
        protected override void OnHitTiming(float startTime, CombatTargetData defender)
        {
            if (Prefab.ContainsKey("Hit"))
            {
                TriggerMessage.PlayPrefab(messages, startTime, defender.GetSlot(), Prefab["Hit"]);
            }

            //shake 추가
            if(Timing.GetOrDefault("UseCameraShake",0f).Approximately(1f))
                TriggerMessage.PlayCameraShake(messages, startTime, 0.3f, 0.3f, 60);
        }
    }
}
