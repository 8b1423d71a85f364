using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// ClientMV.DuelScene DB 경로의 PresentationDataRepository Data설정에 Trigger 에 넣어주시면 됩니다.<br/>
    ///    <br/>
    /// trigger.TriggerPrefab = { "프리팹 키", 프리팹의 DB 경로 }<br/>
    /// trigger.TriggerTiming = { "타이밍 키", 원하는 시간 } <br />
    /// </summary>
    public class MoltenManDamage : TriggerShotBase
    {
        public MoltenManDamage(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            //// 이펙트 재생
            TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, from, targets, TargetBlinkType.Effect);

            var startEffectStartTime = Timing["StartTime"];
            var startEffect = Prefab["StartEffect"];
            // The start effect plays on the caster and the damage plays on the targets. Their
            // order in time depends on the StartTime and HitStartTime values, not on the order of
            // these lines.
            TriggerMessage.PlayPrefab(messages, startEffectStartTime, from, startEffect);

            var hitEffectStartTime = Timing["HitStartTime"];
            var hitEffect = Prefab["HitEffect"];
            TriggerMessage.PlayDamaged(messages, hitEffectStartTime, targets, trigger.HitData, hitEffect);


            // The length is trigger.Duration, not derived from HitStartTime.
            this.duration += trigger.Duration;
        }
    }
}
