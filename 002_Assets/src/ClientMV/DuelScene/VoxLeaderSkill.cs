/*
 * Two Venom leader skill shots. The enhance shot queues the leader trigger, a start blink on the
 * targets and a buff on the targets all at the current duration, then lasts the trigger's
 * duration. The HP shot blinks the leader and starts the leader skill effect. It then queues the
 * Venom trigger and a leader hit at named timings from the trigger's own table, and it lasts until
 * the hit start time.
 */
using ClientMV.Presentation;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    ///<summary>
    /// 벤롬 리더 스킬 특수능력치 증가
    ///</summary>
    public class VenomLeaderSkillEnhanceAttack : LeaderSkillShotBase
    {
        public VenomLeaderSkillEnhanceAttack(Data.TriggerPresentationData trigger, Leader from, List<Slot> targets) : base(trigger, from)
        {
            messages.Add(duration, new VenomLeaderSkillTriggerMessage() { Leader = from, Trigger = trigger });
            messages.Add(duration, new TriggerStartEffect() { Trigger = trigger, EffectBlinkList = targets });
            messages.Add(duration, new BuffTriggerMessage() { Trigger = trigger, Targets = targets });
            // All three messages above share one start time, so they begin together.
            duration += trigger.Duration;
        }
    }

    ///<summary>
    /// 벤롬 리더 스킬에 의한 상대 리더 HP 다운
    ///</summary>
    public class VenomLeaderSkillDecreaseHp : LeaderSkillShotBase
    {
        public VenomLeaderSkillDecreaseHp(Data.TriggerPresentationData trigger, Leader from, List<Slot> targets) : base(trigger, from)
        {
            // The later messages read the trigger's own timing table, while the leader skill start
            // below reads the shot's Timing.
            var triggerTiming = trigger.TriggerTiming;

            messages.Add(duration, new TriggerStartLeaderEffect() { HitBlinkList = new List<Leader>() { from }, Trigger = trigger });
            TriggerMessage.PlayLeaderSkillStart(messages, Timing["OnTurnEffectStartTime"], from, trigger);

            messages.Add(triggerTiming["OnVenomEffectStartTime"], new VenomLeaderSkillTriggerMessage() { Leader = from, Trigger = trigger });
            // The hit message takes the player number from the leader passed in as from and a
            // fixed hit effect path.
            messages.Add(triggerTiming["OnTurnHitStartTime"], new HitLeaderMessage()
            {
                Player = from.PlayerNo,
                HitEffect = "Prefabs/FX/Eff_Hit"
            });

            // The shot is extended by the hit start time, not by trigger.Duration.
            duration += triggerTiming["OnTurnHitStartTime"];
        }
    }
}
