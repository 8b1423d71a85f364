/*
 * Hits every target at once with no source slot. A start effect plays on the targets, then a
 * front-layer UI transition, then two damage calls at TargetHitTiming, each with its own hit
 * effect.
 */
using System.Collections.Generic;
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using Melvezo;

namespace ZenviRen.DuelScene
{
	public class IronManInfinityGauntletDamageTargetTriggerShot : TriggerShotBase
	{
		public IronManInfinityGauntletDamageTargetTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
		{
            float effect1Time = this.Timing["FirstEffectTime"];
            float effect2Time = this.Timing["ScreenEffectTime"];
            float hitTime = this.Timing["TargetHitTiming"];

            TriggerPrefab startEffect = this.Prefab["ActionCardStartEffect"];
            TriggerPrefab transitionEffect = this.Prefab["ActionCardScreenEffect"];
            TriggerPrefab hitEffect1 = this.Prefab["TargetHitEffect"];
            TriggerPrefab hitEffect2 = this.Prefab["TargetHitEffect2"];

            TriggerMessage.PlayPrefab(this.messages, effect1Time, targets, startEffect);
            TriggerMessage.PlayPrefabUI(this.messages, effect2Time, transitionEffect, EffectUIPosition.FrontLayer);
            // Both damage calls share hitTime, so each target shows both hit effects together. The
            // shot lasts the trigger's duration.
            TriggerMessage.PlayDamaged(this.messages, hitTime, targets, trigger.HitData, hitEffect1);
            TriggerMessage.PlayDamaged(this.messages, hitTime, targets, trigger.HitData, hitEffect2);

            this.duration += this.Trigger.Duration;
		}
    }
}
