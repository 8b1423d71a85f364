/*
 * Highlights the target slots, then plays a buff prefab and a scan prefab on them at their own
 * Timing offsets. It extends the shot by the trigger's Duration.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// シュリのリーダースキル
    /// 発動時、相手の配置済みキャラクター1体がATKマイナスX、脇打ち、狙撃デバフ状態になる
    /// 
    /// 演出時間：全部の演出時間を積み重ねる、最大３秒、
    /// </summary>
    public class ShuriLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public ShuriLeaderSkillTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Leader from)
            : base(trigger, from)
        {
            // 効果エフェクト
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, EffectBlinkList = targets });

            // Buff
            TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["Buff"]);

            // スキャン
            TriggerMessage.PlayPrefab(messages, Timing["ScanStartTime"], targets, Prefab["Scan"], (target, obj) =>
                {
                    // For each spawned scan object, applies the target character's texture under
                    // the "billboard" key, so the scan shows that character.
                    MainTextureTargetContainer.Apply(obj, target.Character, "billboard");
                });

            duration += trigger.Duration;
        }
    }
}
