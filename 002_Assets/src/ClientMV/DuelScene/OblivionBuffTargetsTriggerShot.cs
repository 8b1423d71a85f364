/*
 * Buffs a set of target slots. Groggy plays only for KnockOut triggers. The blink drops the source
 * when it is also a target, so that slot is passed only once. A Start prefab plays from the
 * source, then at BuffStartTime the BuffSlot and Buff prefabs go on the targets, and finally the
 * targets shake using the ShakeDuration, ShakeStrength and ShakeVibrato entries.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class OblivionBuffTargetsTriggerShot : TriggerShotBase
    {
        public OblivionBuffTargetsTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TriggerType type) : base(trigger)
        {
            //スタン演出
            if(type == TriggerType.KnockOut) TriggerMessage.PlayGroggy(messages, duration, trigger, from);

            //ターゲットを配色
            TriggerMessage.PlayBlink(messages, duration, trigger, targets.Contains(from) ? null : from, targets, TargetBlinkType.Effect);

            //粒エフェクト再生
            TriggerMessage.PlayPrefabAt(messages,
                                        Timing["EffectStartTime"],
                                        from,
                                        Prefab["Start"],
                                        Prefab["Pivot"]);

            //ターゲットに挿絵を追加
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["BuffSlot"]);

            //エフェクト再生
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["Buff"], (slot, obj) =>
            {
                // This overload's callback receives each slot with its object, so every Buff
                // prefab binds to its own slot's character rather than the source's.
                MainTextureTargetContainer.Apply(obj, slot.Character, "billboard");
            });

            //振動
            TriggerMessage.PlayShake(messages,
                                     Timing["ShakeStartTime"],
                                     targets, 
                                     Timing["ShakeDuration"], 
                                     Timing["ShakeStrength"],
                                     Timing["ShakeVibrato"]);

            duration += trigger.Duration;
        }
    }
}
