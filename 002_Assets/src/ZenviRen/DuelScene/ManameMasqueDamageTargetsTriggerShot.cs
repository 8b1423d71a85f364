/*
 * Blinks the targets and plays a groggy effect on the source. Starting at ShootStartTime, it then
 * fires one muzzle effect and one damage hit per target, each ShootInterval after the previous.
 */
using System.Collections.Generic;
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;

namespace ZenviRen.DuelScene
{
    public class ManameMasqueDamageTargetsTriggerShot : TriggerShotBase
    {
		public ManameMasqueDamageTargetsTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            TriggerMessage.PlayBlink(this.messages, this.duration, trigger, from, targets, TargetBlinkType.Hit, false);
            TriggerMessage.PlayGroggy(this.messages, this.duration, trigger, from);
            var timing = this.Timing["ShootStartTime"];
            foreach (var target in targets)
            {
                TriggerMessage.PlayPrefabAt(this.messages, timing, from, this.Prefab["Muzzle"], this.Prefab["Pivot"], null);
                TriggerMessage.PlayDamaged(this.messages, timing, target, trigger.HitData, this.Prefab["Hit"]);
                timing += this.Timing["ShootInterval"];
            }
            // The added length is the trigger's duration alone and is not scaled by the number of
            // shots.
            this.duration += (float)trigger.Duration;
        }
    }
}
