/*
 * Presents death-related triggers as timed shots. DeathChargeTriggerShot fires one projectile per
 * target, staggered by EachTargetDelay, and after each projectile plays the follow-up shots that
 * the target's executions produce. DeathRemoveTriggerShot starts every disappear animation at once
 * and lasts as long as the longest one. The two per-target shot classes each queue one message and
 * take their length from the trigger's TriggerTiming table. DeathTriggerTargetInfo ties a slot to
 * the executions that are shown once its effect lands.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using EvtaRel.Data;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Pairs a target slot with the executions to present after its projectile or disappear effect;
    /// it keeps the references it is given.
    /// </summary>
    public class DeathTriggerTargetInfo
    {
        public Slot Slot;
        public List<IExecution> Executions;

        public DeathTriggerTargetInfo(Slot slot, List<IExecution> execs)
        {
            this.Slot = slot;
            this.Executions = execs;
        }
    }

    public class DeathChargeTriggerShot : TriggerShotBase
    {
        public DeathChargeTriggerShot(TriggerPresentationData trigger
            , Slot from, List<Slot> targets, List<DeathTriggerTargetInfo> targetInfoList, Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });

            // Holds the latest end time of any target's chain, so the final duration covers every
            // target and not just the last one started.
            var maxDuration = 0f;
            foreach (var targetInfo in targetInfoList)
            {
                
                // Each projectile starts at the current, staggered time. The result of Merge is
                // taken as that projectile's end, which is where this target's executions begin.
                var boomStart = Merge(new DeathShootProjectileTriggerShot(trigger, from, targetInfo), duration);
                var totalDuration = boomStart;

                //죽어야 할 카드가 있다면 죽이자.
                foreach (var exec in targetInfo.Executions)
                {
                    var queryShot = new PresentationShotFactoryBase.QueryShot(exec, duel);
                    // Only executions whose Query succeeds add a shot. Each one starts where the
                    // previous one ended, so one target's executions play in sequence.
                    if (queryShot.Query())
                        totalDuration = Merge(queryShot.Shot, totalDuration);
                }

                maxDuration = Mathf.Max(maxDuration, totalDuration);
                duration += trigger.TriggerTiming["EachTargetDelay"];
            }

            // Example with start 0, two targets, EachTargetDelay 0.2, projectiles that end 0.8
            // after they start and no executions: the ends are 0.8 and 1.0, the loop leaves
            // duration at 0.4, and the result is 1.0.
            duration = Mathf.Max(duration, maxDuration);
        }
    }

    public class DeathRemoveTriggerShot : TriggerShotBase
    {
        public DeathRemoveTriggerShot(TriggerPresentationData trigger
            , Slot from, List<Slot> targets, List<DeathTriggerTargetInfo> targetInfoList) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });

            var maxDuration = 0f;
            foreach (var targetInfo in targetInfoList)
            {
                // Every disappear shot is merged at 0 rather than at a staggered time, so all
                // targets vanish together.
                var boomStart = Merge(new DeathRemoveCharacterTriggerShot(trigger, targetInfo), 0f);                
                maxDuration = Mathf.Max(maxDuration, boomStart);
            }

            // With an empty list, maxDuration stays 0 and duration is unchanged.
            duration += maxDuration;
        }
    }
    
    /// <summary>
    /// Carries the source slot, the single target slot and the trigger for one projectile.
    /// </summary>
    public class DeathShootProjectileTriggerMessage : PresentationMessageBase
    {
        public Slot From;
        public Slot Target;
        public TriggerPresentationData Trigger;
    }

    public class DeathShootProjectileTriggerShot : TriggerShotBase
    {
        public DeathShootProjectileTriggerShot(TriggerPresentationData trigger
            , Slot from, DeathTriggerTargetInfo target) : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            var boomStart = timing["ShootStartTime"];
            var boomDuration = trigger.ProjectileData.CurrentProjectileData.Duration;

            messages.Add(duration, new DeathShootProjectileTriggerMessage { Trigger = trigger, From = from, Target = target.Slot});

            // Duration is assigned, not added to: the shot ends at ShootStartTime plus the
            // projectile's own duration.
            duration = boomStart + boomDuration;
        }
    }

    /// <summary>
    /// 개별 죽는 타켓
    /// </summary>
    public class DeathRemoveCharacterTriggerMessage : PresentationMessageBase
    {
        public Slot Target;
        public TriggerPresentationData Trigger;
    }

    public class DeathRemoveCharacterTriggerShot : TriggerShotBase
    {
        public DeathRemoveCharacterTriggerShot(TriggerPresentationData trigger ,DeathTriggerTargetInfo target) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new DeathRemoveCharacterTriggerMessage { Trigger = trigger, Target = target.Slot });
            // The length is likewise assigned, as DisappearDelay plus DisappearDuration, and the
            // removals below start at that point.
            duration = timing["DisappearDelay"] + timing["DisappearDuration"];

            //죽어야 할 카드가 있다면 죽이자.
            foreach (var exec in target.Executions)
            {
                // Only RemoveCharacter executions are presented here, and other execution kinds
                // are passed over. The removals do not extend this shot, because the result of
                // Merge is not kept.
                var rc = exec as RemoveCharacter;
                if (rc != null)
                {
                    Merge(new RemoveCharacterShot(rc.CardId, rc.SlotEnum, false), duration);
                }
            }
        }
    }
}
