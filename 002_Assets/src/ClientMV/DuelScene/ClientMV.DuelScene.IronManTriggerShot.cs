/*
 * Queues a start effect and a missile message that passes through the per-missile delay and the
 * bounceUp flag. The shot is sized to cover floating, one delay per target and the missile flight.
 */
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel.Generic;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// TriggerEffect의 TriggerActionMessage 목록으로 연출되는 구조입니다.
    /// </summary>
    public class IronManTriggerShot : TriggerShotBase
    {
        public IronManTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, bool bounceUp)
            : base(trigger)
        {
            // Missile data is read from the trigger's own projectile data, not from the shared
            // repository.
            var missileData = trigger.ProjectileData.GetData(ProjectileType.Missile, false);
            var timings = this.Trigger.TriggerTiming;

            this.messages.Add(this.duration, new TriggerStartEffect { From = from, Trigger = this.Trigger, HitBlinkList = targets });
            this.messages.Add(this.duration, new MissileToCharacterMessage { From = from, Trigger = this.Trigger, Targets = targets, EachMissileDelay = timings["EachMissileDelay"], BounceUp = bounceUp } );
            // Example: floating 0.5, delay 0.1 with 3 targets, flight 0.6, plus 0.1 gives 1.5.
            this.duration += timings["FloatingDuration"] + timings["EachMissileDelay"] * targets.Count + missileData.Duration + 0.1f;
        }
    }
}
