/*
 * Plays a repeated hit sequence from one source slot. After the blink on the targets, each target
 * gets a muzzle effect at the source's pivot and a damage hit, and each hit starts AttackInterval
 * after the one before.
 */
using System.Collections.Generic;
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using Melvezo;

namespace ZenviRen.DuelScene
{
    public class BlackWidowEndGameDamageTriggerShot : TriggerShotBase
    {
		public BlackWidowEndGameDamageTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(this.messages, this.duration, trigger, from, targets, TargetBlinkType.Hit, false);

            float attackStartTime = this.Timing["AttackStartTime"];
            foreach (var item in targets)
            {
                TriggerMessage.PlayPrefabAt(this.messages, attackStartTime, from, this.Prefab["MuzzleEffect"], this.Prefab["Pivot"], null);
                TriggerMessage.PlayDamaged(this.messages, attackStartTime, item, trigger.HitData, this.Prefab["HitEffect"]);
                // With AttackStartTime 0.5 and AttackInterval 0.2, three targets are hit at 0.5,
                // 0.7 and 0.9.
                attackStartTime += this.Timing["AttackInterval"];
            }
            // The added length is AttackEndDuration alone and does not grow with the target count.
            this.duration += this.Timing["AttackEndDuration"];
        }
    }
}
