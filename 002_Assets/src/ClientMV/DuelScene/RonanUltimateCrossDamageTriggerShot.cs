/*
 * Plays a single-hit damage sequence: a blink on the source and targets, the Start prefab at the
 * source at EffectStartTime, Hit prefabs on the targets at HitEffectStartTime, and damage on the
 * targets at HitStartTime.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class RonanUltimateCrossDamageTriggerShot : TriggerShotBase
    {
        public RonanUltimateCrossDamageTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);

            //エフェクト再生
            TriggerMessage.PlayPrefabAt(messages,
                                        Timing["EffectStartTime"],
                                        from,
                                        Prefab["Start"],
                                        Prefab["Pivot"]);

            // The hit visuals and the damage use separate timing keys, so they can be tuned apart;
            // setting the two keys equal makes them play together.
            TriggerMessage.PlayPrefab(messages,
                                      Timing["HitEffectStartTime"],
                                      targets,
                                      Prefab["Hit"]);

            //被ダメージ
            TriggerMessage.PlayDamaged(messages,
                                       Timing["HitStartTime"],
                                       targets,
                                       trigger.HitData);

            // The length is trigger.Duration and does not depend on the three start offsets.
            duration += trigger.Duration;
        }
    }
}
