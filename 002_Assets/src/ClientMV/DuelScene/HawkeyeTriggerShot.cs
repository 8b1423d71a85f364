/*
 * Schedules an arrow shot using the repository's Default projectile settings. A start effect and
 * the arrow message go at the current offset. The message carries the projectile data, so the
 * flight and the shot length come from the same values.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class ShootArrowMessage : TriggerPresentationMessageBase
    {
        public ProjectileBaseData ProjectileData;
    }

    public class HawkeyeTriggerShot : TriggerShotBase
    {
        public HawkeyeTriggerShot(
            TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets
        ) : base(trigger)
        {
            var projectileData =
                PresentationDataRepository.Data.ProjectileData.GetData(ProjectileType.Default);
            
            var timing = trigger.TriggerTiming;

            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets
            });

            messages.Add(duration, new ShootArrowMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
                ProjectileData = projectileData
            });

            // Example: ProjectileStartTime 0.3 and a 0.5 flight give 0.3 + 0.5 + 0.1 = 0.9,
            // whatever the target count.
            duration += timing["ProjectileStartTime"] + projectileData.Duration + 0.1f;
        }
    }
}
