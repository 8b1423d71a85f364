/*
 * Presents an attack on leaders. The constructor blinks the attacker and leaders and moves the
 * cursor to the attack start, and the base class drives the combat with Leader data. Each hit
 * merges that leader's pending HP changes and can shake the camera. The HP list is held by
 * reference and consumed as hits land.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientMV.Domain;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    public partial class LeaderCombatToLeaderTriggerShot : CombatTriggerShotBase
    {
        public LeaderCombatToLeaderTriggerShot(TriggerPresentationData trigger, Slot from, List<Leader> targets, Duel duel, List<SetLeaderHp> setLeaderHps)
            : base(trigger, from, targets)
        {
            cameraShakeDuration = 0.3f;
            this.duel = duel;
            this.setLeaderHps = setLeaderHps;

            UseStartBlink = false;

            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);
            TriggerMessage.PlayBlinkLeader(messages, duration, trigger, targets, TargetBlinkType.Hit);
            duration += trigger.TriggerTiming["AttackStartTime"];
        }

        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData(CombatDataType.Leader);
        }

        protected override void OnHitTiming(float startTime, CombatTargetData defender)
        {
            var time = startTime;
            var playerNo = defender.GetLeader().PlayerNo;
            // Walks backwards so that RemoveAt never shifts entries not yet visited. Each matching
            // HP change is merged once, given the time the previous merge returned, and then
            // removed so a later hit on the same leader can't merge it again.
            for (var i = setLeaderHps.Count - 1; i >= 0; --i)
            {
                var setLeaderHp = setLeaderHps[i];
                if (setLeaderHp.PlayerNo == playerNo)
                {
                    time = Merge(setLeaderHp, duel, time);
                    setLeaderHps.RemoveAt(i);
                }
            }

            // The shake runs only when Timing's UseCameraShake is about 1.0. A missing key reads
            // as 0 and skips it.
            if (Timing.GetOrDefault("UseCameraShake", 0.0f).Approximately(1.0f))
            {
                lastCameraShakeStartTime = startTime;
                TriggerMessage.PlayCameraShake(messages, startTime, cameraShakeDuration, 0.3f, 60);
            }
        }

        public override float Build()
        {
            base.Build();
            // Drops the base result and lasts until the last shake ends or the trigger's duration,
            // whichever is longer. For example, a shake at 1.2 ends at 1.5, which beats a Duration
            // of 1.0.
            return Mathf.Max(lastCameraShakeStartTime + cameraShakeDuration, Trigger.Duration);
        }
    }
}
