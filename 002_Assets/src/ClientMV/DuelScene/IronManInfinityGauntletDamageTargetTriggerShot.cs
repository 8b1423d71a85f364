/*
 * Plays a start effect on every target, then a full-screen effect on the UI front layer. It then
 * plays two damage presentations with the same hit data at the same timing, one with a bottom hit
 * prefab and one with a front hit prefab.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class IronManInfinityGauntletDamageTargetTriggerShot : TriggerShotBase
	{
		public IronManInfinityGauntletDamageTargetTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
		{
			float firstEffectTime = Timing["FirstEffectTime"];
			float screenEffectTime = Timing["ScreenEffectTime"];
			float targetHitTiming = Timing["TargetHitTiming"];
			TriggerPrefab firstEffectPrefab = Prefab["ActionCardStartEffect"];
            TriggerPrefab screenEffectPrefab = Prefab["ActionCardScreenEffect"];
            TriggerPrefab hitEffectBottomPrefab = Prefab["TargetHitEffect"];
			TriggerPrefab hitEffectFrontPrefab = Prefab["TargetHitEffect2"];

            TriggerMessage.PlayPrefab(messages, firstEffectTime, targets, firstEffectPrefab);
            TriggerMessage.PlayPrefabUI(messages, screenEffectTime, screenEffectPrefab, EffectUIPosition.FrontLayer, null);
            TriggerMessage.PlayDamaged(messages, targetHitTiming, targets, trigger.HitData, hitEffectBottomPrefab);
            TriggerMessage.PlayDamaged(messages, targetHitTiming, targets, trigger.HitData, hitEffectFrontPrefab);

			// Only the trigger's duration is added; the individual timings do not change the
			// shot's length.
			duration += Trigger.Duration;
		}
	}
}
