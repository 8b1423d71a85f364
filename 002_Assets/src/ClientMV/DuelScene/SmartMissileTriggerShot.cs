/*
 * Queues the Smart Missile trigger start effect and message together, then extends duration so it
 * covers every missile on every target plus the projectile's own flight time.
 */
using ClientMV;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.DuelScene;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class SmartMissileTriggerMessage : TriggerPresentationMessageBase
    {
        #region Public Methods
        #endregion Public Methods
    }

    public class SmartMissileTriggerShot : TriggerShotBase
    {
        #region Public Methods
        public SmartMissileTriggerShot(TriggerPresentationData trigger, List<Slot> targets)
        {
            var projectile = trigger.ProjectileData.GetData(ProjectileType.Missile);
            var timing = trigger.TriggerTiming;

            var targetInfo = new SmartMissileTriggerMessage()
            {
                Trigger = trigger,
                Targets = targets,
            };

            messages.Add(duration, new TriggerStartEffect()
            {
                Trigger = trigger,
                HitBlinkList = targets
            });

            messages.Add(duration, targetInfo);

            // Time spent per target: missile count times the per-missile delay, plus a gap per
            // target; e.g. 3 × 0.2 + 0.3 = 0.9.
            float PLAY_TARGET_DELAY = timing["MissileCount"] * timing["EachMissileDelay"] + timing["EachTargetDelay"];

            float targetDelay = PLAY_TARGET_DELAY * targets.Count;
            float lastDelay = projectile.Duration;

            // 로켓 공격 전체 소요시간
            duration += (targetDelay + lastDelay + 0.1f);
        }
        #endregion Public Methods
    }
}
