/*
 * Queues a start effect and an arrow message carrying the default projectile data. The shot is
 * sized from ProjectileStartTime plus that projectile's flight duration.
 */
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// TriggerEffect의 TriggerActionMessage 목록으로 연출되는 구조입니다.
    /// </summary>
    public class HawkeyeTriggerShot : TriggerShotBase
    {
        public HawkeyeTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            // The same projectile data goes to the message and into the length below, so the two
            // stay in step.
            var projectileData = PresentationDataRepository.Data.ProjectileData.GetData(ProjectileType.Default, false);
            var timings = this.Trigger.TriggerTiming;

            this.messages.Add(this.duration, new TriggerStartEffect { From = from, Trigger = this.Trigger, HitBlinkList = targets });
            this.messages.Add(this.duration, new ShootArrowMessage  { From = from, Trigger = this.Trigger, Targets = targets, ProjectileData = projectileData });

            // Example: start 0.5 and flight 0.4 give 1.0 with the extra 0.1. The number of targets
            // does not change the length.
            this.duration += timings["ProjectileStartTime"] + projectileData.Duration + 0.1f;
        }
    }
}
